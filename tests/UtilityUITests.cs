/*
 * Tests of the host's update check, device-message parsing, per-user settings path and table
 * export. The update check is driven against a small raw-TCP HTTP server on loopback. Pointing the
 * process-wide WebRequest.DefaultWebProxy at that server makes any URL the check requests arrive
 * there and receive the chosen notice text. Check turns CheckNew, which answers through
 * Update_Event, into a blocking call. Several tests change static state, namely the proxy,
 * UpdateInfo, Update_flag, MainMode's event and files under ProgramData or the startup folder, and
 * restore or delete it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UtilityUI;
using UtilityUI.Class;
using Xunit;

namespace KeyboardUtility.Tests
{
    public class UtilityUITests
    {
        /// <summary>
        /// Serves one fixed notice per request; the update check reaches it through the proxy
        /// setting, which points at this machine.
        /// </summary>
        private static TcpListener ServeNotice(string strNotice, int iRequests, int iBodyDelay = 0)
        {
            // Port 0 lets the system choose a free port, which callers read back from
            // LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                // Exactly iRequests connections are accepted, one at a time; after that the thread
                // ends.
                for (int i = 0; i < iRequests; i++)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        // Request lines are read up to the blank line that ends the headers.
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        byte[] body = Encoding.UTF8.GetBytes(strNotice);
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        // The headers are flushed and the body follows after iBodyDelay
                        // milliseconds, so a client that reads only what has already arrived would
                        // miss it.
                        stream.Flush();
                        Thread.Sleep(iBodyDelay);
                        stream.Write(body, 0, body.Length);
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static VersionStatus Check(BootCheckVersion boot, string strCurrent, string strUrl)
        {
            VersionStatus result = VersionStatus.Newest;
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler records the status and releases the wait; the default Newest is never
            // returned, because a timeout fails the assert first.
            BootCheckVersion.UpdateEvent handler = (status, flag) => { result = status; done.Set(); };
            boot.Update_Event += handler;
            boot.CheckNew(strCurrent, strUrl, false);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(30)), "no answer from the update check");
            // Removing the handler keeps later checks on the same instance from signalling this
            // call's event.
            boot.Update_Event -= handler;
            return result;
        }

        [Fact]
        public void BootCheckVersionComparesNoticeWithInstalledAndIgnored()
        {
            BootCheckVersion boot = new BootCheckVersion();
            // The number after "Version" comes back only for the expected product name; any other
            // name gives "".
            Assert.Equal("0.2.6.37", boot.GetVersion("BrabeZa Gaming Utility Version 0.2.6.37"));
            Assert.Equal("", boot.GetVersion("Other Utility Version 1.2.3.4"));

            string strFlag = Path.GetTempFileName();
            // With no_check_version=True the flag reads true; without that line it reads false.
            File.WriteAllLines(strFlag, new[] { "auto_check=True", "no_check_version=True" });
            Assert.True(BootCheckVersion.ReadCheckVersion_Flag(strFlag));
            File.WriteAllLines(strFlag, new[] { "auto_check=True" });
            Assert.False(BootCheckVersion.ReadCheckVersion_Flag(strFlag));
            File.Delete(strFlag);

            // Three answers are served for the three checks against the expected URL; the fourth,
            // to another host, must give Null without needing a request.
            TcpListener listener = ServeNotice("BrabeZa Gaming Utility Version 0.2.7.1\r\nhttp://updates.example/GamingUtility/Setup.exe\r\n", 3);
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // The proxy setting is static, so every WebRequest in the process reaches the local
            // server, whatever host it names.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            try
            {
                UtilityUI.GloObject.UpdateInfo = new JObject { ["Ignore_Version"] = "0.0.0.0" };
                Assert.Equal(VersionStatus.Renewable, Check(boot, "0.2.6.37", "http://updates.example/GamingUtility/version.txt"));
                Assert.Equal("0.2.7.1", BootCheckVersion.New_Version);
                Assert.Equal("Setup.exe", BootCheckVersion.Filename);
                // An installed version equal to the notice's gives Null.
                Assert.Equal(VersionStatus.Null, Check(boot, "0.2.7.1", "http://updates.example/GamingUtility/version.txt"));
                UtilityUI.GloObject.UpdateInfo["Ignore_Version"] = "0.2.7.1";
                // A newer version that equals Ignore_Version is also reported as Null.
                Assert.Equal(VersionStatus.Null, Check(boot, "0.2.6.37", "http://updates.example/GamingUtility/version.txt"));
                Assert.Equal(VersionStatus.Null, Check(boot, "0.2.6.37", "http://elsewhere.example/version.txt"));
            }
            finally
            {
                // The previous proxy is restored, since it is shared by the whole process.
                WebRequest.DefaultWebProxy = proxy;
                listener.Stop();
            }

            // A notice that arrives after its headers is still read, and a one-line notice is
            // reported as no update instead of ending the process.
            UtilityUI.GloObject.UpdateInfo["Ignore_Version"] = "0.0.0.0";
            // The first notice's body arrives 500 ms after its headers and must still be read; the
            // second has no download line and must give Null.
            foreach (var notice in new[] { Tuple.Create("BrabeZa Gaming Utility Version 0.2.7.2\r\nhttp://updates.example/Setup.exe\r\n", 500, VersionStatus.Renewable),
                Tuple.Create("BrabeZa Gaming Utility Version 0.2.7.2", 0, VersionStatus.Null) })
            {
                listener = ServeNotice(notice.Item1, 1, notice.Item2);
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                try
                {
                    Assert.Equal(notice.Item3, Check(boot, "0.2.6.37", "http://updates.example/GamingUtility/version.txt"));
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxy;
                    listener.Stop();
                }
            }
        }

        [Fact]
        public void CheckVersionRejectsForeignUrlAndParsesVersion()
        {
            CheckVersion chkv = new CheckVersion();
            Assert.Equal("2.0.1.5", chkv.GetVersion("GalreLin Software Version 2.0.1.5"));
            Assert.Equal("", chkv.GetVersion("no version here"));

            List<VersionStatus> lstStatus = new List<VersionStatus>();
            chkv.Update_Event += (status, flag) => lstStatus.Add(status);
            // Update_flag is static and set to true first, so that clearing it is visible.
            CheckVersion.Update_flag = true;
            // A URL on another host is expected to raise Update_Event once, with Null, and to
            // clear the flag.
            chkv.CheckNew("1.0.0.0", "http://download.evritra.com/version.txt", true);
            Assert.Equal(VersionStatus.Null, Assert.Single(lstStatus));
            Assert.False(CheckVersion.Update_flag);

            // The settings read at start stay writable for the check date.
            string strSeed = Path.Combine(System.Windows.Forms.Application.StartupPath, "GalreLinCentralUpdate", "UpdateInfo.json");
            Directory.CreateDirectory(Path.GetDirectoryName(strSeed));
            File.WriteAllText(strSeed, "{\"Ignore_Version\":\"1.0.0.0\"}");
            string strMsg = null;
            try
            {
                UtilityUI.Class.GloObject.UpdateInfo = chkv.GetUpdateInfo(ref strMsg);
                Assert.Equal("1.0.0.0", UtilityUI.Class.GloObject.UpdateInfo["Ignore_Version"].ToString());
                // EditLastChecked must write LastCheckeDate into that same file.
                chkv.EditLastChecked();
                Assert.NotNull(JObject.Parse(File.ReadAllText(strMsg))["LastCheckeDate"]);
            }
            finally
            {
                File.Delete(strMsg);
                Directory.Delete(Path.GetDirectoryName(strSeed), true);
            }
        }

        [Fact]
        public void MainModeTurnsDeviceInfoTextIntoEvent()
        {
            // The text is semicolon-separated KEY=value pairs; the ID contains backslashes, '#',
            // '&' and braces but no ';' or '=', and must come back whole.
            string strInfo = @"DEVICE_ID=\\?\hid#vid_1a81&pid_206f#7&1a2b3c&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}; DEVICE_ARRIVAL=1; "
                + @"DEVICE_NAME=Evririo Magnetic keyboard; DEVICE_CONNECT=Direct; DEVICE_WORKSAPCE_PATH=C:\ProgramData\Evririo\Evririo Magnetic keyboard\Keyboard; "
                + "DEVICE_UI=DeviceUI.dll; DEVICE_ICON=keyboard.png; DEVICE_DAEMON=; FWversion=0101; USBexe=; OTAexe=; BLEexe=; DEVICE_ENABLE=1";
            int iEnable = -1;
            string strId = null;
            JObject jobjInfo = null;
            // The handler receives DEVICE_ENABLE as a number, the ID, and every pair as a JObject.
            MainMode.Devices_Msg handler = (enable, id, info) => { iEnable = enable; strId = id; jobjInfo = info; };
            MainMode.Devices_msg += handler;
            MainMode.Get_Device_Msg(strInfo);
            // The event is static, so the handler is removed to keep it from seeing other tests'
            // messages.
            MainMode.Devices_msg -= handler;

            Assert.Equal(1, iEnable);
            Assert.Equal(@"\\?\hid#vid_1a81&pid_206f#7&1a2b3c&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}", strId);
            Assert.Equal(1, Convert.ToInt16(jobjInfo["DEVICE_ARRIVAL"]));
            Assert.Equal(@"C:\ProgramData\Evririo\Evririo Magnetic keyboard\Keyboard", jobjInfo["DEVICE_WORKSAPCE_PATH"].ToString());
            // An empty value such as DEVICE_DAEMON= is kept as an empty string, not dropped.
            Assert.Equal("", jobjInfo["DEVICE_DAEMON"].ToString());
            foreach (string strKey in new[] { "DEVICE_NAME", "DEVICE_CONNECT", "DEVICE_UI", "DEVICE_ICON", "FWversion", "USBexe", "OTAexe", "BLEexe" })
            {
                Assert.NotNull(jobjInfo[strKey]);
            }
        }

        [Fact]
        public void CommonPathSeedsPerUserUpdateInfoOnce()
        {
            string strSeedDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(strSeedDir, "Update"));
            File.WriteAllText(Path.Combine(strSeedDir, "Update", "UpdateInfo.json"), "{\"Ignore_Version\":\"1.0.0.0\"}");
            string strUserFile = string.Format(@"{0}\Public Game\GamingUtility\{1}\Update\UpdateInfo.json",
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Environment.UserName);
            // Any existing per-user file is deleted first, so the seeding step can be observed.
            File.Delete(strUserFile);
            try
            {
                // GetFilePath returns the per-user path and also stores it in UpdateInfojsonPath.
                Assert.Equal(strUserFile, UtilityUI.CommonPath.GetFilePath(strSeedDir));
                Assert.Equal(strUserFile, UtilityUI.CommonPath.UpdateInfojsonPath);
                Assert.Equal("{\"Ignore_Version\":\"1.0.0.0\"}", File.ReadAllText(strUserFile));

                // The seed changes to "{}", but the existing user file must be kept, so seeding
                // happens only once.
                File.WriteAllText(Path.Combine(strSeedDir, "Update", "UpdateInfo.json"), "{}");
                UtilityUI.CommonPath.GetFilePath(strSeedDir);
                Assert.Equal("{\"Ignore_Version\":\"1.0.0.0\"}", File.ReadAllText(strUserFile));
            }
            finally
            {
                File.Delete(strUserFile);
                Directory.Delete(strSeedDir, true);
            }
        }

        [Fact]
        public void OutputToExcelWritesTableRows()
        {
            // A null table gives false.
            Assert.False(LogManager.OutputToExcel(null, "unused.xml"));
            DataTable dt = new DataTable("Devices");
            dt.Columns.Add("DEVICE_NAME");
            dt.Columns.Add("FWversion");
            dt.Rows.Add("Evririo Magnetic keyboard", "0101");
            dt.Rows.Add("Mouse", "0200");
            string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");

            Assert.True(LogManager.OutputToExcel(dt, strPath));
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(strPath);
            // One header row plus two data rows makes 3; the "*" namespace matches Row in whatever
            // namespace the file uses.
            Assert.Equal(3, doc.GetElementsByTagName("Row", "*").Count);
            string strText = doc.DocumentElement.InnerText;
            Assert.Contains("DEVICE_NAME", strText);
            Assert.Contains("Evririo Magnetic keyboard", strText);
            Assert.Contains("0200", strText);
            File.Delete(strPath);
        }
    }
}
