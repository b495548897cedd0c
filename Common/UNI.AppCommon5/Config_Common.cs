/*
 * 读取当前程序配置文件（App.config 的 appSettings）中的键值。
 */
using System.Configuration;

namespace UNI.AppCommon5
{
    public static class Config_Common
    {
        /// <summary>
        /// 取得 appSettings 的键值，没有该键时返回 null
        /// </summary>
        public static string Get_KeyValue(string strKey)
        {
            return ConfigurationManager.AppSettings[strKey];
        }
    }
}
