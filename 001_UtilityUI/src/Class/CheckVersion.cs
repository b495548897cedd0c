/*
 * Decides whether a newer build is available by reading a short version notice over HTTP on a
 * worker thread and comparing it with the installed and ignored versions. CheckNew starts the
 * thread, parses the first block read from the notice and reports through Update_Event. The static
 * fields keep the outcome (download URL, file name, new version) for other code.
 * GloObject.UpdateInfo must already be loaded, because the comparison reads its Ignore_Version and
 * EditLastChecked writes its check date back to the per-user JSON file that CommonPath resolves.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

namespace UtilityUI.Class
{
    public class CheckVersion
    {
        /// <summary>
        /// Handlers may run on the caller's thread (rejected URL), the worker thread (errors) or
        /// the read callback's thread, so UI code must marshal back to the dispatcher.
        /// </summary>
        public delegate void UpdateEvent(VersionStatus status, bool update_flag);
        public event UpdateEvent Update_Event;
        protected Thread CheckUpdataThread;
        /// <summary>
        /// These are static, so every instance shares one set of results.
        /// </summary>
        static bool auto_check;
        static bool no_check_version;
        static bool update_flag;
        static string cur_Version;
        static string ignore_Version;
        static string new_Version;

        static string downloadurl;

        static string filename;

        public static string Cur_Version { get => cur_Version; set => cur_Version = value; }
        public static string Ignore_Version { get => ignore_Version; set => ignore_Version = value; }
        public static string New_Version { get => new_Version; set => new_Version = value; }
        public static bool Auto_check { get => auto_check; set => auto_check = value; }
        public static bool No_check_version { get => no_check_version; set => no_check_version = value; }
        public static string Downloadurl { get => downloadurl; set => downloadurl = value; }
        public static string Filename { get => filename; set => filename = value; }
        public static bool Update_flag { get => update_flag; set => update_flag = value; }

        /// <summary>
        /// Resolves the per-user UpdateInfo.json, seeding it from the application folder on first
        /// use, hands that path back through msg and parses it. On any failure the error is logged
        /// and an empty JObject is returned.
        /// </summary>
        public JObject GetUpdateInfo(ref string msg)
        {
            JObject UpdataInfo = new JObject();
            try
            {
                msg = CommonPath.GetFilePath(System.Windows.Forms.Application.StartupPath);
                using (StreamReader reader = File.OpenText(msg))
                {
                    UpdataInfo = (JObject)JToken.ReadFrom(new JsonTextReader(reader));
                }
            }
            catch (Exception ex)
            {
                Class.CommonPath.WriteLog(ex.ToString()+" GetUpdateInfo");
            }
           return UpdataInfo;
        }
        /// <summary>
        /// Returns the file's lines in order, or an empty list if the read fails.
        /// </summary>
        public List<string> ReadVersion(string path)
        {
            List<string> Data = new List<string>();
            try
            {
                string[] lines = System.IO.File.ReadAllLines(path);
                foreach (string line in lines)
                {
                    Data.Add(line);
                }
            }
            catch (Exception ex)
            {
                Class.CommonPath.WriteLog(ex.ToString()+" ReadVersion");
            }
            return Data;
        }
        /// <summary>
        /// Scans key=value lines for the first one whose key is no_check_version and converts the
        /// text after the first '=' to bool; for example no_check_version=True yields true. A file
        /// without that key yields false. A missing file, or a value such as yes, throws to the
        /// caller because nothing here catches it.
        /// </summary>
        public static bool ReadCheckVersion_Flag(string path)
        {
            FileStream file = File.Open(path, FileMode.Open);
            string line = "";

            using (var stream = new StreamReader(file))
            {   
                while (!stream.EndOfStream)
                {
                    line = stream.ReadLine();
                    if (line.Split('=')[0] == "no_check_version" && line.Length > 0)
                    {
                        return Convert.ToBoolean(line.Split('=')[1]);
                    }
                }
            }
            return false;
        }
        public void EditLastChecked()
        {
            try
            {
                // The '/' in this custom format is replaced by the current culture's date
                // separator, so the stored text varies with locale.
                GloObject.UpdateInfo["LastCheckeDate"] = DateTime.Now.ToString("yyyy/MM/dd");

                string jsonstring = Newtonsoft.Json.JsonConvert.SerializeObject(GloObject.UpdateInfo, Newtonsoft.Json.Formatting.Indented);
                // The program folder seeds the per-user file when it is missing. Any failure is
                // ignored.
                File.WriteAllText(CommonPath.GetFilePath(System.Windows.Forms.Application.StartupPath), jsonstring);
            }
            catch (Exception) { }
           
        }
        /// <summary>
        /// The update_flag parameter hides the static field of the same name and is passed
        /// unchanged to every event.
        /// </summary>
        public void CheckNew(string current_version, string new_info_url, bool update_flag)
        {  
            // Only notice URLs under the fixed HTTPS download prefix are fetched, using an
            // ordinal, case-sensitive match. Any other URL clears Update_flag and reports Null at
            // once on the caller's thread, without starting a thread.
            if (!new_info_url.StartsWith("https://download.evritra.com/", StringComparison.Ordinal))
            {
                Update_flag = false;
                Update_Event(VersionStatus.Null, update_flag);
                return;
            }
           

            CheckUpdataThread = new Thread(() =>
            {
                try
                {
                    WebRequest request = WebRequest.Create(new_info_url);
                    // The response is closed by the read callback, once the read has finished.
                    WebResponse response = request.GetResponse();
                    var stream = response.GetResponseStream();
                    byte[] buffer = new byte[1024];
                    // Parsing happens before the read, so an invalid current_version throws
                    // here and the outer catch reports it as Null with false.
                    Version cur_v = Version.Parse(current_version);

                    // A single asynchronous read of up to 1024 bytes, so anything in the
                    // notice past that first block is not seen.
                    stream.BeginRead(buffer, 0, 1024, ar =>
                    {
                        try
                        {
                            if (ar.IsCompleted)
                            {
                                int size = 0;
                                try
                                {
                                    // If EndRead throws ObjectDisposedException, size stays 0, so
                                    // the empty-text check below ends the callback without raising
                                    // any event.
                                    size = stream.EndRead(ar);
                                }
                                catch(ObjectDisposedException except)
                                {
                                    Class.CommonPath.WriteLog("ObjectDisposedException:" + except.ToString()+"|||");
                                }
                                
                                var str = System.Text.Encoding.UTF8.GetString(buffer, 0, size);
                                if (str.Length == 0)
                                {
                                    return;
                                }
                                string pattern = @"GalreLin Software Version (\d+).(\d+).(\d+).(\d+)";
                                Regex re = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                                MatchCollection matches = re.Matches(str);
                                // The second line of the notice, with its trailing carriage return
                                // removed, becomes the download URL, and Filename is its last path
                                // segment; a line ending in /dir/setup.exe gives setup.exe.
                                Downloadurl = str.Split('\n')[1].TrimEnd('\r');
                                Filename = Path.GetFileName(Downloadurl);

                                // Every matching version banner raises its own event, so a notice
                                // holding two versions raises two events.
                                foreach (Match m in matches)
                                {
                                    GroupCollection gc = m.Groups;
                                    string s1 = gc[1].Value;
                                    string s2 = gc[2].Value;
                                    string s3 = gc[3].Value;
                                    string s4 = gc[4].Value;

                                    int i1 = Int32.Parse(s1);
                                    int i2 = Int32.Parse(s2);
                                    int i3 = Int32.Parse(s3);
                                    int i4 = Int32.Parse(s4);

                                    Version v = new Version(i1, i2, i3, i4);
                                    // A notice version equal to the ignored one is reported as
                                    // Null whatever the installed version is.
                                    Version vv = Version.Parse(GloObject.UpdateInfo["Ignore_Version"].ToString());

                                    if (v.CompareTo(vv) != 0)
                                    {
                                        var ret = cur_v.CompareTo(v);
                                        if (ret == 0)
                                        {
                                            Update_Event(VersionStatus.Null, update_flag);
                                        }
                                        else if (ret == 1)
                                        {
                                            Update_Event(VersionStatus.Null, update_flag);
                                        }
                                        else if (ret == -1)
                                        {
                                            New_Version = v.ToString();
                                            Update_Event(VersionStatus.Renewable, update_flag);
                                        }
                                    }
                                    else {
                                        Update_Event(VersionStatus.Null, update_flag);
                                    }

                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A notice without a second line or a missing Ignore_Version is
                            // reported like the errors below.
                            Update_Event(VersionStatus.Null, false);
                            Class.CommonPath.WriteLog(e.ToString() + " CheckVersionError");
                        }
                        finally
                        {
                            ((WebResponse)ar.AsyncState).Close();
                        }
                    }, response);

                    // This runs once the request and read have been started, not after the
                    // callback finishes, so the check date is stamped even when the notice
                    // produces no event.
                    EditLastChecked();
                }
                catch (Exception e)
                {
                    // Network, parse and other errors on this thread report Null with the flag
                    // forced to false.
                    Update_Event(VersionStatus.Null, false);
                    Class.CommonPath.WriteLog(e.ToString() + " CheckVersionError");
                }
            });
            CheckUpdataThread.Start();
        }
        public String GetVersion(String str)
        {
            try
            {
                String pattern = @"GalreLin Software Version (\d+).(\d+).(\d+).(\d+)";
                Regex re = new Regex(pattern, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                MatchCollection matches = re.Matches(str);

                foreach (Match m in matches)
                {
                    GroupCollection gc = m.Groups;
                    string s1 = gc[1].Value;
                    string s2 = gc[2].Value;
                    string s3 = gc[3].Value;
                    string s4 = gc[4].Value;

                    int i1 = Int32.Parse(s1);
                    int i2 = Int32.Parse(s2);
                    int i3 = Int32.Parse(s3);
                    int i4 = Int32.Parse(s4);

                    Version v = new Version(i1, i2, i3, i4);

                    return v.ToString();
                }

            }
            catch (Exception e)
            {
                Class.CommonPath.WriteLog(e.ToString() + " GetVersion");
            }
            return "";
        }
    }
}
