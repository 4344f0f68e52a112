/*
 * Declares the three remote calls, each bound by attribute to a named XML-RPC method at the
 * service URL. Every call returns an untyped object that callers must cast.
 */
using CookComputing.XmlRpc;

namespace EasySubtitles
{
    ////////////////////////////
    // XmlRpc implementation
    // for connecting to the open
    // subtitles web service
    ////////////////////////////
    [XmlRpcUrl("https://api.opensubtitles.org/xml-rpc")]
    public interface IEasySub
    {
        [XmlRpcMethod("LogIn")]
        object LogIn(
            string username,
            string password,
            string language,
            string useragent);

        /// <summary>
        /// Takes a session token string plus an array of query structs, one struct per search.
        /// </summary>
        [XmlRpcMethod("SearchSubtitles")]
        object SearchSubtitles(
            string token,
            XmlRpcStruct[] data);

        [XmlRpcMethod("DownloadSubtitles")]
        object DownloadSubtitles(
            string token,
            int[] data);
    }
}
