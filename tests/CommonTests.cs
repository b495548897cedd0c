/*
 * Unit tests for the host's shared helpers: INI read and write by section, file and folder
 * listing, copying a user-info reply into the static signed-in state by reflection, and posting
 * JSON to the web API. Each test makes its own temporary file, folder or loopback listener and
 * removes it at the end. The web API test serves one request on a random port and then stops the
 * listener. The second call therefore finds nobody listening, and it must come back as a failed
 * reply object rather than throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;
using Xunit;

namespace KeyboardUtility.Tests
{
    public class CommonTests
    {
        [Fact]
        public void IniWritesReplacesAndReadsBySection()
        {
            // A fresh GUID file name means nothing exists yet, so the first read must fall back to
            // the default "false".
            string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
            Assert.Equal("false", INI_Common.Read_KeyValue("TestDongle", "DongleFlag", "false", strPath));
            // The leading space in " 42" is expected to be gone on reading, as the hwnd assertion
            // below shows.
            INI_Common.Write_Item("TestDongle", "hwnd", " 42", strPath);
            // The same key under another section must stay separate from TestDongle's value.
            INI_Common.Write_Item("Other", "DongleFlag", "other", strPath);
            // Writing DongleFlag twice checks that the second value replaces the first rather than
            // adding a duplicate entry.
            INI_Common.Write_Item("TestDongle", "DongleFlag", "true", strPath);
            INI_Common.Write_Item("TestDongle", "DongleFlag", "True", strPath);
            Assert.Equal("True", INI_Common.Read_KeyValue("TestDongle", "DongleFlag", "false", strPath));
            Assert.Equal("42", INI_Common.Read_KeyValue("TestDongle", "hwnd", "", strPath));
            Assert.Equal("other", INI_Common.Read_KeyValue("Other", "DongleFlag", "", strPath));
            // A key that was never written returns the caller's default.
            Assert.Equal("none", INI_Common.Read_KeyValue("TestDongle", "wParam", "none", strPath));
            File.Delete(strPath);
        }

        [Fact]
        public void FullFilesAreListedAsFolderBackslashName()
        {
            string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The file is created with a forward slash, but the listing is expected to join folder
            // and name with a backslash, keeping the folder exactly as given.
            File_Common.Create_Directory(strDir);
            File_Common.Create_File(strDir + "/Configs.xml");
            List<string> lstFiles = File_Common.Get_FullFiles(strDir);
            Assert.Equal(new[] { strDir + @"\Configs.xml" }, lstFiles);
            // Only string work is tested here: the last segment and its backslash are dropped, and
            // the path need not exist.
            Assert.Equal(@"C:\ProgramData\Temp", File_Common.Get_StrFolder(@"C:\ProgramData\Temp\Configs_temp.xml"));
            // An absent config key is expected to give null rather than an exception.
            Assert.Null(Config_Common.Get_KeyValue("NoSuchKey"));
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void ReplySettingsFullUserInfoByName()
        {
            UserInfo_Data data = new UserInfo_Data { user_id = 7, phone = "13000000000", own_products = new List<OwnProduct_Model> { new OwnProduct_Model { product_name = "K1" } } };
            // The reply is expected to be copied into the static FullUserInfo property by
            // property, with the token stored as access_token.
            ReflectProcess.SettingFullUserInfo(data, "token-1");
            Assert.Equal(7, FullUserInfo.user_id);
            Assert.Equal("K1", FullUserInfo.own_products[0].product_name);
            Assert.Equal("token-1", FullUserInfo.access_token);
            // FullUserInfo is static state shared with other tests, so user_id is put back to 0.
            FullUserInfo.user_id = 0;

            // MappingProperty must return a new object that carries the same values, not the same
            // reference.
            OwnProduct_Model copy = ReflectProcess.MappingProperty<OwnProduct_Model, OwnProduct_Model>(data.own_products[0]);
            Assert.NotSame(data.own_products[0], copy);
            Assert.Equal("K1", copy.product_name);
        }

        [Fact]
        public async Task WebApiPostsJsonAndReadsReplyOrFailure()
        {
            // Next's upper bound is exclusive, so the port falls in 20000–39999; nothing retries
            // if that port is taken.
            int iPort = new Random().Next(20000, 40000);
            string strUrl = "http://127.0.0.1:" + iPort + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(strUrl);
            listener.Start();
            string strBody = null;
            // The server task answers exactly one request, records its body and sends a fixed
            // success reply.
            Task server = Task.Run(async () =>
            {
                HttpListenerContext context = await listener.GetContextAsync();
                strBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes("{\"status\":\"success\",\"message\":\"ok\",\"data\":{\"access_token\":\"abc\"}}");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            });

            LoginInfo login = await LoginInfoAPI.LoginPassword(strUrl + "user/login-password", new LoginPasswordInfo_Request { phone = "13000000000", password = "secret", prefix = "86" });
            // Awaiting the server guarantees strBody is set before it is asserted on.
            await server;
            listener.Stop();
            Assert.Equal(Enum_WebAPI.status.success.ToString(), login.status);
            Assert.Equal("abc", login.data.access_token);
            // Finding the phone field in the body shows the request went out as JSON.
            Assert.Contains("\"phone\":\"13000000000\"", strBody);

            // The listener has stopped, so this post cannot connect; the failure is expected as a
            // non-success status with a message.
            VerifyCodeInfo failed = await SmsVerifyCodeAPI.GetVerifyCode(strUrl + "sms/get-sms-code", new VerifyCodeInfo_Request { phone = "13000000000", prefix = "86" });
            Assert.NotEqual(Enum_WebAPI.status.success.ToString(), failed.status);
            Assert.False(string.IsNullOrEmpty(failed.message));
        }
    }
}
