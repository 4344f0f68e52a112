/*
 * Turns raw subtitle search results into display rows. GetData keeps at most the first ten result
 * structs and builds a string array for each: name, format, size in kilobytes and movie length in
 * minutes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CookComputing.XmlRpc;

namespace EasySubtitles
{
    class ViewData
    {
        ////////////////////////////
        // Get the 10 best matched
        // subtitles
        ////////////////////////////
        public object[] GetData(object[] subtitleInfo)
        {
            object[] subContainer = null;
            int num = 0;

            // A null result gives num 0, so an empty array is returned rather than null.
            if (subtitleInfo != null)
            {
                if (subtitleInfo.Length >= 10) num = 10;
                else num = subtitleInfo.Length;
            }

            try
            {
                XmlRpcStruct[] availablesubs = new XmlRpcStruct[num];
                subContainer = new object[num];

                for (int i = 0; i < num; i++)
                {
                    availablesubs[i] = (XmlRpcStruct)subtitleInfo[i];
                    string subName = (string)availablesubs[i]["SubFileName"];
                    string subSize = (string)availablesubs[i]["SubSize"];
                    string movieTimeMS = (string)availablesubs[i]["MovieTimeMS"];
                    string subFormat = (string)availablesubs[i]["SubFormat"];
                    int 
                        size, 
                        timeMS;
                    string 
                        time = "";

                    try
                    {
                        size = Convert.ToInt32(subSize); // convert sub file size from string to int
                        timeMS = Convert.ToInt32(movieTimeMS);    // convert sub movie time from string to int
                        // Integer division: SubSize "20480" gives 20 KB, and MovieTimeMS "5400000"
                        // gives 90 minutes.
                        size /= 1024;
                        timeMS /= 60000;
                        time = timeMS.ToString();
                        // Set only after both conversions succeed, so on failure subSize keeps the
                        // raw byte string and time stays empty.
                        subSize = size.ToString();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Error in viewing sub info..");
                    }

                    // Copy in the var. by position
                    subContainer[i] = new string[] { subName, subFormat, subSize, time };
                }
            }
            catch (Exception)
            {
                // A failed cast leaves the later slots null, and the partly filled array is still
                // returned.
                MessageBox.Show("Error in viewing sub info..");
            }

            return subContainer;
        }
    }
}
