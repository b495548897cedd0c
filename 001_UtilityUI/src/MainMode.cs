/*
 * 设备信息的中转：把 DeviceInfoProcess.GetDeviceConfigInfo 返回的 "KEY=VALUE; KEY=VALUE" 文本
 * 转成 JObject，并通过 Devices_msg 事件通知主窗口。
 */
using System;
using Newtonsoft.Json.Linq;

namespace UtilityUI
{
    public static class MainMode
    {
        #region About Event
        public delegate void Devices_Msg(int DEVICE_ENABLE, string DEVICE_ID, JObject INFO);

        public static event Devices_Msg Devices_msg;
        #endregion

        /// <summary>
        /// 解析设备信息文本并发出事件
        /// </summary>
        /// <param name="strDeviceInfo">DEVICE_ID=...; DEVICE_ARRIVAL=1; ... DEVICE_ENABLE=1</param>
        public static void Get_Device_Msg(string strDeviceInfo)
        {
            JObject jobjInfo = new JObject();
            // Splits only on a semicolon followed by a space. "DEVICE_ID=A1; DEVICE_ENABLE=1"
            // gives two items, while "A=1;B=2" stays one item whose key is A and whose value is
            // "1;B=2".
            foreach (string strItem in strDeviceInfo.Split(new string[] { "; " }, StringSplitOptions.RemoveEmptyEntries))
            {
                int iIndex = strItem.IndexOf('=');
                // Items with no '=' or starting with '=' are skipped. A repeated key keeps its
                // last value, and every value is stored as a string.
                if (iIndex > 0)
                {
                    jobjInfo[strItem.Substring(0, iIndex).Trim()] = strItem.Substring(iIndex + 1).Trim();
                }
            }
            // The event fires only when there are subscribers. A missing DEVICE_ENABLE reads as
            // null, which Convert.ToInt32 turns into 0, and a missing DEVICE_ID is passed as null.
            Devices_msg?.Invoke(Convert.ToInt32(jobjInfo["DEVICE_ENABLE"]), (string)jobjInfo["DEVICE_ID"], jobjInfo);
        }
    }
}
