/*
 * Loads a device UI plugin from a DLL and holds process-wide static state shared by the host and
 * its plugins. GetInstance hands back the plugin as IDeviceAction. The static fields (broadcast
 * channel, current VID and PID, settings JObject, load type) act as globals that any code can read
 * or replace. DeviceUIFactory passes UI objects through unchanged.
 */
using DeviceUILibrary.TestProcess;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;
using UNI.AppCommon5;
using UtilityUI.Common;

namespace DeviceUILibrary
{
    /// <summary>
    /// DeviceUI执行端口接口类
    /// </summary>
    public class DeviceUIAction
    {
        /// <summary>
        /// 获取设备UI执行端口接口类
        /// </summary>
        /// <param name="mDLLPath">文件绝对路径</param>
        /// <param name="mDLLName">DLL名称</param>
        /// <param name="mNamespaces">名称空间</param>
        /// <param name="mClassName">类名</param>
        /// <returns></returns>
        public static IDeviceAction GetInstance(string mDLLPath, string mDLLName,string mNamespaces,string mClassName)
        {
            // Loads the file at mDLLPath\mDLLName and creates namespace.class through its
            // parameterless constructor. Callers must check for null, because every failure path
            // returns it.
            try
            {
                ////导出法
                Assembly objDll = Assembly.LoadFile(mDLLPath + @"\" + mDLLName);
                Type objType = objDll.GetType(mNamespaces + "." + mClassName);
                // CreateInstance returns null when the name is not found in the assembly, and the
                // cast passes that null through. A type that does not implement IDeviceAction
                // throws InvalidCastException, which is caught below.
                return (IDeviceAction)objDll.CreateInstance(mNamespaces + "." + mClassName);
            }
            catch(Exception)
            {
                return null;
            }
        }

        //----------------------------------------------------------------------------------20200910

        /// <summary>
        /// 是否重新加载过
        /// </summary>
        public static bool IsLoaded = false;

        /// <summary>
        /// 切换显示效果是要等页面显示完成后执行，这里判断页面是否load成功，除了第一次加载，其他全部为true
        /// </summary>
        public static bool IsShowChange = true;

        /// <summary>
        /// 每个厂商的编码值
        /// </summary>
        public static int num = -1;

        /// <summary>
        /// 发送消息接口
        /// </summary>
        public static Broadcast Broadcast_msg = new Broadcast();

        /// <summary>
        /// 当前设备VID
        /// </summary>
        public static string CurVID = "";

        /// <summary>
        /// 当前设备PID
        /// </summary>
        public static string CurPID = "";

        /// <summary>
        /// 配置文件JObject
        /// </summary>
        public static JObject Setting_Jobj = new JObject();

        /// <summary>
        /// 设置插入3.5键盘是否联接正常测试状态变量
        /// </summary>
        public static bool Connect_status = false;

        /// <summary>
        /// 当前配置文件加载成功
        /// </summary>
        public static Load_Type Cur_Type = Load_Type.Normal;
    }

    /// <summary>
    /// device UI contexts info
    /// </summary>
    public class DeviceUIFactory
    {
        /// <summary>
        /// Returns the argument as it is; nothing is wrapped or copied.
        /// </summary>
        public object CreateUIObject(object objUI)
        {
            return objUI;
        }

        public void DestroyUIObject(object objDevice, DeviceCLS clsDevice)
        {
            if (clsDevice.DEVICE_DAEMON != string.Empty)
            {
            }
        }

        public void DestroyAllUIObject(object dicDevice)
        {
        }
    }
}
