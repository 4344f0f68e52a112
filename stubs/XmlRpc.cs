// Stand-in for XML-RPC.NET and the open subtitles service, which can't be had here:
// the proxy is a local service that serves the files of ./subtitles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using EasySubtitles;

namespace CookComputing.XmlRpc
{
    public class XmlRpcUrlAttribute : Attribute
    {
        /// <summary>
        /// The URL is ignored here, unlike XML-RPC.NET, which keeps it for the proxy to call.
        /// </summary>
        public XmlRpcUrlAttribute(string url) { }
    }

    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method) { }
    }

    public class XmlRpcStruct : Hashtable
    {
    }

    public static class XmlRpcProxyGen
    {
        /// <summary>
        /// Returns a local SubtitleService cast to T, where XML-RPC.NET generates a proxy that
        /// sends each call over HTTP; a T it does not implement throws InvalidCastException.
        /// </summary>
        public static T Create<T>()
        {
            return (T)(object)new SubtitleService();
        }
    }

    class SubtitleService : IEasySub
    {
        HashSet<string> tokens = new HashSet<string>();

        FileInfo[] Files(string token)
        {
            if (!tokens.Contains(token)) throw new UnauthorizedAccessException(token);
            return new DirectoryInfo("subtitles").GetFiles();
        }

        public object LogIn(string username, string password, string language, string useragent)
        {
            string token = Guid.NewGuid().ToString();
            tokens.Add(token);
            return new XmlRpcStruct { { "token", token } };
        }

        public object SearchSubtitles(string token, XmlRpcStruct[] data)
        {
            FileInfo[] files = Files(token);
            object[] found = files.Where(f => data.Any(q => f.Name.IndexOf((string)q["query"], StringComparison.OrdinalIgnoreCase) >= 0)).Select(f =>
            {
                Match last = Regex.Match(File.ReadAllText(f.FullName), @"\d+:\d\d:\d\d", RegexOptions.RightToLeft);
                return new XmlRpcStruct
                {
                    { "IDSubtitleFile", Array.IndexOf(files, f).ToString() },
                    { "SubFileName", f.Name },
                    { "SubFormat", f.Extension.TrimStart('.') },
                    { "SubSize", f.Length.ToString() },
                    { "MovieTimeMS", last.Success ? TimeSpan.Parse(last.Value).TotalMilliseconds.ToString() : "0" }
                };
            }).ToArray();
            return new XmlRpcStruct { { "data", found.Length > 0 ? found : (object)false } };
        }

        public object DownloadSubtitles(string token, int[] data)
        {
            FileInfo[] files = Files(token);
            return new XmlRpcStruct { { "data", data.Select(id => (object)new XmlRpcStruct { { "data", Gzip(files[id]) } }).ToArray() } };
        }

        static string Gzip(FileInfo file)
        {
            MemoryStream zipped = new MemoryStream();
            using (GZipStream gzip = new GZipStream(zipped, CompressionMode.Compress))
            {
                new MemoryStream(File.ReadAllBytes(file.FullName)).CopyTo(gzip);
            }
            return Convert.ToBase64String(zipped.ToArray());
        }
    }
}
