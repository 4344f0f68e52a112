/*
 * Searches an XML-RPC subtitle service and saves a chosen result to disk. Search logs in with
 * empty credentials, sends the text box as the query, keeps the returned result array and fills
 * the list through ViewData. Download takes the selected row's index into that kept array,
 * requests that file id with the same token, and unpacks the returned base64 gzip text into a
 * file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using CookComputing.XmlRpc;

namespace EasySubtitles
{
    ////////////////////////////
    // Main window: search and
    // download subtitles
    ////////////////////////////
    public class MainForm : Form
    {
        IEasySub proxy = XmlRpcProxyGen.Create<IEasySub>();
        string token;
        object[] results;
        TextBox query = new TextBox { Width = 300 };
        Button search = new Button { Text = "Search", Left = 310 };
        Button download = new Button { Text = "Download", Left = 390 };
        ListView list = new ListView { View = View.Details, FullRowSelect = true, Top = 30, Width = 480, Height = 240 };

        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }

        public MainForm()
        {
            Text = "EasySubtitles";
            Width = 500;
            list.Columns.Add("Name", 240);
            list.Columns.Add("Format", 70);
            list.Columns.Add("Size (KB)", 80);
            list.Columns.Add("Time (min)", 80);
            search.Click += Search_Click;
            download.Click += Download_Click;
            Controls.AddRange(new Control[] { query, search, download, list });
        }

        void Search_Click(object sender, EventArgs e)
        {
            // The login runs only on the first search, and later searches and downloads reuse the
            // stored token.
            if (token == null) token = (string)((XmlRpcStruct)proxy.LogIn("", "", "en", "EasySubtitles"))["token"];
            XmlRpcStruct[] data = { new XmlRpcStruct { { "query", query.Text } } };
            // The as cast leaves results null when data is not an array, as when the stub returns
            // false for no matches.
            results = ((XmlRpcStruct)proxy.SearchSubtitles(token, data))["data"] as object[];
            list.Items.Clear();
            foreach (string[] row in new ViewData().GetData(results))
            {
                list.Items.Add(new ListViewItem(row));
            }
        }

        void Download_Click(object sender, EventArgs e)
        {
            if (list.SelectedIndices.Count == 0) return;
            XmlRpcStruct sub = (XmlRpcStruct)results[list.SelectedIndices[0]];
            // Convert.ToInt32 accepts the id whether it arrives as a string, as the stub sends it,
            // or as a number.
            object[] files = (object[])((XmlRpcStruct)proxy.DownloadSubtitles(token, new[] { Convert.ToInt32(sub["IDSubtitleFile"]) }))["data"];
            byte[] zipped = Convert.FromBase64String((string)((XmlRpcStruct)files[0])["data"]);
            // The file is created under SubFileName relative to the working directory, replacing
            // any file of that name.
            using (GZipStream gzip = new GZipStream(new MemoryStream(zipped), CompressionMode.Decompress))
            using (FileStream file = File.Create((string)sub["SubFileName"]))
            {
                gzip.CopyTo(file);
            }
        }
    }
}
