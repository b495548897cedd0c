/*
 * Stand-in for the account (sign-in) web service that the host reaches at its BaseURL
 * (001_UtilityUI/App.config). It is not the real service: it answers only the POST calls the host
 * makes (SMS codes, register, sign-in by password or code, user info, change password) with JSON
 * {status, message, data}, keeps the accounts in accounts.json beside itself, and prints each
 * SMS code on its console in place of a text message.
 * Start: SignInService.exe [BaseURL], BaseURL defaulting to http://localhost:8080/api.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SignInService
{
    class Account
    {
        public int user_id { get; set; }
        public string prefix { get; set; }
        public string phone { get; set; }
        public string password { get; set; }
        public string nickname { get; set; }
        public List<JObject> own_products { get; set; } = new List<JObject>();
    }

    static class Program
    {
        static readonly string s_strAccountFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.json");
        static List<Account> s_listAccount;
        static readonly Dictionary<string, string> s_dicSmsCode = new Dictionary<string, string>();    //prefix|phone → 验证码
        static readonly Dictionary<string, Account> s_dicToken = new Dictionary<string, Account>();   //access_token → 账号
        static readonly Random s_random = new Random();

        static void Main(string[] args)
        {
            string strBaseURL = (args.Length > 0 ? args[0] : "http://localhost:8080/api").TrimEnd('/');
            string strBasePath = new Uri(strBaseURL).AbsolutePath.TrimEnd('/');
            s_listAccount = JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(s_strAccountFile));

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(strBaseURL + "/");
            listener.Start();
            Console.WriteLine("Sign-in service stand-in at " + strBaseURL);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                JObject reply;
                try
                {
                    string strBody = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string strPath = context.Request.Url.AbsolutePath.Substring(strBasePath.Length);
                    reply = context.Request.HttpMethod == "POST" ? Answer(strPath, JObject.Parse(strBody)) : null;
                }
                catch (JsonException ex)
                {
                    reply = Reply(false, "bad request: " + ex.Message);
                }
                context.Response.StatusCode = reply == null ? 404 : 200;
                byte[] buffer = Encoding.UTF8.GetBytes(reply == null ? "" : reply.ToString(Formatting.None));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(buffer, 0, buffer.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// 应答一个请求；路径不是服务的接口时返回 null
        /// </summary>
        static JObject Answer(string strPath, JObject request)
        {
            string strPrefix = (string)request["prefix"], strPhone = (string)request["phone"];
            string strCode;
            bool bCodeRight = strPhone != null && s_dicSmsCode.TryGetValue(strPrefix + "|" + strPhone, out strCode) && strCode == (string)request["sms_code"];
            Account account = s_listAccount.FirstOrDefault(a => a.prefix == strPrefix && a.phone == strPhone);
            switch (strPath)
            {
                case "/sms/get-sms-code":
                case "/sms/get-register-sms-code":
                case "/sms/get-change-password-sms-code":
                    if (string.IsNullOrEmpty(strPhone))
                        return Reply(false, "手机号为空");
                    strCode = s_random.Next(1000000).ToString("D6");
                    s_dicSmsCode[strPrefix + "|" + strPhone] = strCode;
                    Console.WriteLine("SMS code for +{0} {1}: {2}", strPrefix, strPhone, strCode);
                    return Reply(true, "验证码已发送");
                case "/user/register":
                    if (!bCodeRight)
                        return Reply(false, "验证码错误");
                    if (account != null)
                        return Reply(false, "该手机号已注册");
                    s_listAccount.Add(new Account { user_id = s_listAccount.Max(a => (int?)a.user_id).GetValueOrDefault() + 1, prefix = strPrefix, phone = strPhone, password = (string)request["password"], nickname = strPhone });
                    Save();
                    return Reply(true, "注册成功");
                case "/user/login-password":
                    if (account == null)
                        return Reply(false, "该手机号未注册");
                    if (account.password != (string)request["password"])
                        return Reply(false, "密码错误");
                    return Reply(true, "登录成功", NewToken(account));
                case "/user/sms-code-login":
                    if (!bCodeRight)
                        return Reply(false, "验证码错误");
                    if (account == null)
                        return Reply(false, "该手机号未注册");
                    return Reply(true, "登录成功", NewToken(account));
                case "/user/info":
                    Account accountOfToken;
                    if ((string)request["access_token"] == null || !s_dicToken.TryGetValue((string)request["access_token"], out accountOfToken))
                        return Reply(false, "登录已失效");
                    return Reply(true, "", new JObject { ["user_id"] = accountOfToken.user_id, ["phone"] = accountOfToken.phone, ["nickname"] = accountOfToken.nickname, ["own_products"] = new JArray(accountOfToken.own_products) });
                case "/user/change_password":
                    if (!bCodeRight)
                        return Reply(false, "验证码错误");
                    if (account == null)
                        return Reply(false, "该手机号未注册");
                    account.password = (string)request["password"];
                    Save();
                    return Reply(true, "修改密码成功");
                default:
                    return null;
            }
        }

        static JObject NewToken(Account account)
        {
            string strToken = Guid.NewGuid().ToString("N");
            s_dicToken[strToken] = account;
            return new JObject { ["access_token"] = strToken };
        }

        static JObject Reply(bool bSuccess, string strMessage, JObject data = null)
        {
            return new JObject { ["status"] = bSuccess ? "success" : "fail", ["message"] = strMessage, ["data"] = data };
        }

        static void Save()
        {
            File.WriteAllText(s_strAccountFile, JsonConvert.SerializeObject(s_listAccount, Formatting.Indented));
        }
    }
}
