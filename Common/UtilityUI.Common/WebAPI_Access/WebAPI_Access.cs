/*
 * 账号 Web API 的访问：请求以 JSON 提交到 URL，JSON 应答读成应答类型。
 * 请求失败时返回 status 不为 success、message 说明原因的应答。
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UtilityUI.DTO;

namespace UtilityUI.Common.WebAPI_Access
{
    public static class WebAPI_Post
    {
        /// <summary>
        /// A single static HttpClient serves every request, so connections are reused across calls.
        /// </summary>
        private static readonly HttpClient s_httpClient = new HttpClient();

        /// <summary>
        /// 提交请求并读取应答
        /// </summary>
        public static async Task<T> PostJson<T>(string strUrl, object objRequest) where T : WebAPI_Reply, new()
        {
            try
            {
                // Serialized with default JsonConvert settings, so property names go out exactly
                // as declared in the request type.
                StringContent content = new StringContent(JsonConvert.SerializeObject(objRequest), Encoding.UTF8, "application/json");
                using (HttpResponseMessage response = await s_httpClient.PostAsync(strUrl, content))
                {
                    // The body is read before the status check. A non-success status then discards
                    // it and reports the code and reason instead, such as "500 Internal Server
                    // Error".
                    string strReply = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        return new T { status = Enum_WebAPI.status.fail.ToString(), message = (int)response.StatusCode + " " + response.ReasonPhrase };
                    }
                    // An empty body deserializes to null and becomes a fail reply with "empty
                    // reply". Fields missing from a non-empty body stay null in the result.
                    return JsonConvert.DeserializeObject<T>(strReply) ?? new T { status = Enum_WebAPI.status.fail.ToString(), message = "empty reply" };
                }
            }
            catch (Exception ex)
            {
                // Any exception, including network failures and malformed JSON, becomes a fail
                // reply carrying the exception message, so callers need only check status.
                return new T { status = Enum_WebAPI.status.fail.ToString(), message = ex.Message };
            }
        }
    }

    /// <summary>
    /// These wrappers only fix the reply type for each endpoint, and the caller supplies the full
    /// URL.
    /// </summary>
    public static class SmsVerifyCodeAPI
    {
        public static async Task<VerifyCodeInfo> GetVerifyCode(string strUrl, VerifyCodeInfo_Request request)
        {
            return await WebAPI_Post.PostJson<VerifyCodeInfo>(strUrl, request);
        }
    }

    public static class LoginInfoAPI
    {
        public static async Task<LoginInfo> LoginPassword(string strUrl, LoginPasswordInfo_Request request)
        {
            return await WebAPI_Post.PostJson<LoginInfo>(strUrl, request);
        }

        public static async Task<LoginInfo> LoginSMS(string strUrl, LoginSmsInfo_Request request)
        {
            return await WebAPI_Post.PostJson<LoginInfo>(strUrl, request);
        }
    }

    public static class UserInfoAPI
    {
        public static async Task<UserInfo> GetUserInfo(string strUrl, UserInfo_Request request)
        {
            return await WebAPI_Post.PostJson<UserInfo>(strUrl, request);
        }
    }

    public static class ChangePasswordAPI
    {
        public static async Task<LoginInfo> ChangePassword(string strUrl, ChangePasswordInfo_Request request)
        {
            return await WebAPI_Post.PostJson<LoginInfo>(strUrl, request);
        }
    }
}
