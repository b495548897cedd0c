/*
 * 账号 Web API 的请求与应答数据。应答统一为 {status, message, data}。
 */
using System.Collections.Generic;

namespace UtilityUI.DTO
{
    #region 请求
    public class VerifyCodeInfo_Request
    {
        /// <summary>
        /// JsonConvert uses these property names unchanged as JSON keys, so renaming one changes
        /// what the server receives.
        /// </summary>
        public string phone { get; set; }
        public string prefix { get; set; }
    }

    /// <summary>
    /// Sent by LoginInfoAPI.LoginPassword.
    /// </summary>
    public class LoginPasswordInfo_Request
    {
        public string phone { get; set; }
        public string password { get; set; }
        public string prefix { get; set; }
    }

    /// <summary>
    /// Sent by LoginInfoAPI.LoginSMS.
    /// </summary>
    public class LoginSmsInfo_Request
    {
        public string phone { get; set; }
        public string prefix { get; set; }
        public string sms_code { get; set; }
    }

    /// <summary>
    /// Besides ChangePasswordAPI, RegistWindow also posts this type to the register URL, so its
    /// fields serve both endpoints.
    /// </summary>
    public class ChangePasswordInfo_Request
    {
        public string phone { get; set; }
        public string prefix { get; set; }
        public string sms_code { get; set; }
        public string password { get; set; }
    }

    public class UserInfo_Request
    {
        public string access_token { get; set; }
    }
    #endregion

    #region 应答
    /// <summary>
    /// 应答的共同部分
    /// </summary>
    public class WebAPI_Reply
    {
        /// <summary>
        /// Compared as text with the Enum_WebAPI.status names, such as "success". PostJson sets it
        /// to "fail" itself when a request fails.
        /// </summary>
        public string status { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// Carries no data, so callers read only status and message.
    /// </summary>
    public class VerifyCodeInfo : WebAPI_Reply
    {
    }

    public class LoginInfo : WebAPI_Reply
    {
        /// <summary>
        /// Null when the reply JSON has no data field. RegistWindow reads only status and message.
        /// </summary>
        public LoginInfo_Data data { get; set; }
    }

    public class LoginInfo_Data
    {
        public string access_token { get; set; }
    }

    public class UserInfo : WebAPI_Reply
    {
        public UserInfo_Data data { get; set; }
    }

    /// <summary>
    /// 用户信息（与 FullUserInfo 同名的属性会被复制过去）
    /// </summary>
    public class UserInfo_Data
    {
        /// <summary>
        /// SettingFullUserInfo copies these four properties into FullUserInfo by name, so renaming
        /// one stops that field from being filled.
        /// </summary>
        public int user_id { get; set; }
        public string phone { get; set; }
        public string nickname { get; set; }
        public List<OwnProduct_Model> own_products { get; set; }
    }

    /// <summary>
    /// 用户拥有的产品
    /// </summary>
    public class OwnProduct_Model
    {
        /// <summary>
        /// All four fields are kept as the strings the JSON gives, including bind_time, and the
        /// detail view shows them unchanged.
        /// </summary>
        public string product_id { get; set; }
        public string product_name { get; set; }
        public string serial_number { get; set; }
        public string bind_time { get; set; }
    }
    #endregion
}
