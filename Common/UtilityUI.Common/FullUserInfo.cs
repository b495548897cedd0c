/*
 * 当前登录用户的全部信息（静态，全程序共用）。user_id 为 0 表示未登录。
 * 由 ReflectProcess.SettingFullUserInfo 按同名属性从用户信息应答中填入。
 */
using System.Collections.Generic;
using UtilityUI.DTO;

namespace UtilityUI.Common
{
    public static class FullUserInfo
    {
        public static int user_id { get; set; }
        public static string phone { get; set; }
        public static string nickname { get; set; }
        /// <summary>
        /// The same list object becomes the ItemsSource of the logged-in view. Null and empty both
        /// show the no-product text.
        /// </summary>
        public static List<OwnProduct_Model> own_products { get; set; }
        /// <summary>
        /// Set from the token argument of SettingFullUserInfo, not from the reply data.
        /// </summary>
        public static string access_token { get; set; }
    }
}
