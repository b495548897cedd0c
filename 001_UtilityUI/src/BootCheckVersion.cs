/*
 * Checks whether a newer program version is published and reads the local update settings.
 * GetUpdateInfo loads the per-user JSON file that CommonPath.GetFilePath locates. CheckNew and
 * EditLastChecked work on GloObject.UpdateInfo, which must already hold a parseable
 * "Ignore_Version" entry before a check runs. CheckNew downloads a short text on a background
 * thread, parses version numbers from it, and stores the download URL, file name and newest
 * version in static properties. It reports every outcome through Update_Event, often from a non-UI
 * thread.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using UtilityUI.Class;


namespace UtilityUI
{
    public class BootCheckVersion
    {
        
        /// <summary>
        /// Receives the check outcome and the update_flag passed to CheckNew; failure paths pass
        /// false instead.
        /// </summary>
        public  delegate void UpdateEvent(VersionStatus status, bool update_flag);
        public event UpdateEvent Update_Event;
        /// <summary>
        /// Static backing fields, so every instance and every caller shares one set of update
        /// state.
        /// </summary>
        private static bool auto_check;
        private static bool no_check_version;
        private static bool update_flag;
        private static string cur_Version;
        private static string ignore_Version;
        private static string new_Version;
        private static string downloadurl;
        /// <summary>
        /// Worker for the last CheckNew call; each network check replaces it with a new thread.
        /// </summary>
        protected Thread CheckUpdataThread;
        private static string filename;
        public static string Cur_Version { get => cur_Version; set => cur_Version = value; }
        public static string Ignore_Version { get => ignore_Version; set => ignore_Version = value; }
        public static string New_Version { get => new_Version; set => new_Version = value; }
        public static bool Auto_check { get => auto_check; set => auto_check = value; }
        public static bool No_check_version { get => no_check_version; set => no_check_version = value; }
        public static string Downloadurl { get => downloadurl; set => downloadurl = value; }
        public static string Filename { get => filename; set => filename = value; }
        public static bool Update_flag { get => update_flag; set => update_flag = value; }

        /// <summary>
        /// msg serves as an output channel: on success it holds the resolved JSON path, and on
        /// failure the exception text. On failure the method returns an empty JObject instead of
        /// throwing.
        /// </summary>
        public JObject GetUpdateInfo(ref String msg)
        {
            JObject JUpdateInfo = new JObject();
            try
            {
                msg = CommonPath.GetFilePath(Application.StartupPath);

                using (var reader = File.OpenText(msg))
                {
                    var jsonReader = new JsonTextReader(reader);
                    // A JSON root that is not an object makes this cast throw, and that lands in
                    // the catch below.
                    JUpdateInfo = (JObject)JObject.ReadFrom(jsonReader);
                }
            }
            catch (Exception ee)
            {
                msg = ee.ToString();
            }
            return JUpdateInfo;
        }

        /// <summary>
        /// Returns the file's lines in order; any read error is rethrown unchanged to the caller.
        /// </summary>
        public List<String>  ReadVersion(String path)
        {
            List<string> list = new List<string>();
            try
            {
                string[] lines = File.ReadAllLines(path);
                foreach (var item in lines)
                {
                    list.Add(item);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return list;
        }

        /// <summary>
        /// Scans key=value lines for the first "no_check_version" key and parses its value with
        /// Convert.ToBoolean. It returns false when no line has that key, and File.Open throws if
        /// the file is missing.
        /// </summary>
        public static bool ReadCheckVersion_Flag(string path)
        {
            FileStream fs = File.Open(path, FileMode.Open);
            string st = "";
            // 创建StreamReader对象  
            using (StreamReader reader = new StreamReader(fs))
            {
                while (!reader.EndOfStream)
                {
                    st = reader.ReadLine();
                    if ((st.Split('=')[0] == "no_check_version") && (st.Length > 0))
                    {
                        // For example, "no_check_version=True" returns true. Returning from inside
                        // the using still disposes the reader and the stream.
                        return Convert.ToBoolean(st.Split('=')[1]);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stamps the check date into the shared settings and rewrites the whole JSON file
        /// indented. Any failure is swallowed, so a check never fails on this step.
        /// </summary>
        public void EditLastChecked()
        {
            try
            {
                // In a custom format, "/" is the culture's date separator, so the stored text
                // depends on the current culture.
                GloObject.UpdateInfo["LastCheckeDate"] = DateTime.Now.ToString("yyyy/MM/dd");
                var result = Newtonsoft.Json.JsonConvert.SerializeObject(GloObject.UpdateInfo, Newtonsoft.Json.Formatting.Indented);
                System.IO.File.WriteAllText(CommonPath.GetFilePath(Application.StartupPath), result);
            }
            catch (Exception)
            {
            }
        }

        public void CheckNew(string current_version, string new_info_url, bool update_flag)
        {
            // A URL lacking the expected prefix skips the network and reports Null right away on
            // the caller's thread. Update_Event must have a subscriber, because Invoke on a null
            // event throws.
            if (!new_info_url.Contains("http://updates.example/"))
            {
                Update_flag = false;
                // The event gets the update_flag parameter, not the static Update_flag cleared
                // just above.
                Update_Event.Invoke(VersionStatus.Null, update_flag);
            }
            else
            {
                // GetResponse blocks this worker thread. Parsing then happens in the BeginRead
                // callback, so CheckNew itself returns at once.
                CheckUpdataThread = new Thread(delegate ()
                {
                    WebRequest newInfo = WebRequest.Create(new_info_url);
                    try
                    {
                        // 应答由读取回调关闭，读取完成前不能释放
                        WebResponse response = newInfo.GetResponse();
                        Stream newInfoStream = response.GetResponseStream();
                        // Only what the single read returns, at most 1024 bytes, is parsed.
                        byte[] bytes = new byte[1024];
                        // A malformed current_version throws here and is reported by the outer
                        // catch as Null with false.
                        Version cur_v = Version.Parse(current_version);
                        // The response is passed as async state so the callback's finally can
                        // close it once reading ends.
                        newInfoStream.BeginRead(bytes, 0, 1024, (ar) =>
                        {
                            try
                            {
                                if (ar.IsCompleted)
                                {
                                    int length = newInfoStream.EndRead(ar);
                                    String txt = Encoding.UTF8.GetString(bytes, 0, length);
                                    Regex reg = new Regex(@"BrabeZa Gaming Utility Version (\d+).(\d+).(\d+).(\d+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                                    MatchCollection mts = reg.Matches(txt);
                                    // The second line of the text is the download URL. If that
                                    // line ends in "/Setup.exe", Filename becomes "Setup.exe".
                                    // Text with a single line throws here and reports Null with
                                    // false.
                                    Downloadurl = txt.Split('\n')[1].TrimEnd('\r');
                                    Filename = Path.GetFileName(Downloadurl);
                                    // The check date is saved once the text is read, before any
                                    // match is judged, even if nothing matches.
                                    this.EditLastChecked();
                                    // The event fires once per match. Text with no matching line
                                    // raises no event at all.
                                    foreach (Match match in mts)
                                    {
                                        GroupCollection grp = match.Groups;
                                        String major_str = grp[1].Value;
                                        String minor_str = grp[2].Value;
                                        String svn_str = grp[3].Value;
                                        String update_str = grp[4].Value;
                                        int major = int.Parse(major_str);
                                        int minor = int.Parse(minor_str);
                                        int svn = int.Parse(svn_str);
                                        int update = int.Parse(update_str);
                                        Version new_v = new Version(major, minor, svn, update);
                                        Version ig_v = Version.Parse(GloObject.UpdateInfo["Ignore_Version"].ToString());
                                        // A version equal to the ignored one reports Null,
                                        // whatever the current version is.
                                        if (new_v.CompareTo(ig_v) == 0)
                                        {
                                            this.Update_Event.Invoke(VersionStatus.Null, update_flag);
                                            continue;
                                        }
                                        else
                                        {
                                            switch (cur_v.CompareTo(new_v))
                                            {
                                                case 0:
                                                    {
                                                        this.Update_Event.Invoke(VersionStatus.Null, update_flag);
                                                        break;
                                                    }
                                                case 1:
                                                    {
                                                        this.Update_Event.Invoke(VersionStatus.Null, update_flag);
                                                        break;
                                                    }
                                                case -1:
                                                    {
                                                        New_Version = new_v.ToString();
                                                        this.Update_Event.Invoke(VersionStatus.Renewable, update_flag);
                                                        break;
                                                    }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // Any failure while decoding or parsing in the callback, including
                                // a bad Ignore_Version, is reported as Null with false.
                                this.Update_Event.Invoke(VersionStatus.Null, false);
                            }
                            finally
                            {
                                ((WebResponse)ar.AsyncState).Close();
                            }
                            return;
                        }, response);
                    }
                    catch (Exception)
                    {
                        // Covers failures from creating the request, fetching the response or
                        // parsing current_version, all on the worker thread.
                        this.Update_Event.Invoke(VersionStatus.Null, false);
                    }
                });
                this.CheckUpdataThread.Start();
            }

        }

        
        
        public String GetVersion(string str)
        {
            Regex reg = new Regex(@"BrabeZa Gaming Utility Version (\d+).(\d+).(\d+).(\d+)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            MatchCollection mts = reg.Matches(str);
            foreach (Match match in mts)
            {
                GroupCollection grp = match.Groups;
                string major_str = grp[1].Value;
                string minor_str = grp[2].Value;
                string svn_str = grp[3].Value;
                string update_str = grp[4].Value;
                int major = int.Parse(major_str);
                int minor = int.Parse(minor_str);
                int svn = int.Parse(svn_str);
                int update = int.Parse(update_str);
                return (new Version(major, minor, svn, update).ToString());
            }
            return "";
        }
    }
}
