/*
 * Declares the shared vocabulary between the host and device UI plugins: enums for connection
 * mode, device state, page type and message type, the BackData and CloseDongleUIEvent delegates,
 * and two contracts. Module_Manager sends raw bytes out and raises BackDataFromDevice with the
 * bytes that come back. IDeviceAction is what a plugin class must implement for
 * DeviceUIAction.GetInstance to return it. The host then drives the plugin through initialization,
 * device arrival and removal, data updates, showing, theme, language and macro changes, and exit.
 */
using Newtonsoft.Json.Linq;
using UNI.AppCommon5;
using UtilityUI.Common;

namespace DeviceUILibrary
{
    /// <summary>
    /// 连接状态枚举
    /// </summary>
    public enum Enum_ConnectModel
    {
        /// <summary>
        /// Its name, Direct, is what DeviceInfoProcess reports when the catalogue has no sw/connect
        /// entry.
        /// </summary>
        Direct = 0,
        Dongle = 1,
    }

    /// <summary>
    /// 设备状态标志枚举
    /// </summary>
    public enum Enum_DeviceState
    {
        /// <summary>
        /// Removed and Arrival use 0 and 1, the same numbers DeviceInfoProcess accepts as its
        /// arrival flag.
        /// </summary>
        Removed = 0,
        Arrival = 1,
        DongleShow = 2,
        User = 30
    }

    /// <summary>
    /// 当前设备UI页面标志枚举
    /// </summary>
    public enum Load_Type
    {
        /// <summary>
        /// DeviceUIAction.Cur_Type holds one of these values and starts as Normal.
        /// </summary>
        Normal = 0,
        Fn = 1
    }

    /// <summary>
    /// message type
    /// </summary>
    public enum Msg_Type
    {
        /// <summary>
        /// Passed as the first argument of Broadcast.SendMsg, paired with an object payload whose
        /// shape depends on the message.
        /// </summary>
        Loaded = 0,
        Save =1,
        Save_Ln = 2,
        Save_Setting = 3,
        Language = 4,
        Macro = 5,
        GetProfile = 6,
        Device_off = 7,
        Device_on = 8,
        SwitchProfile =9,
        InitProfile = 10,
        Load_Fn_Profile = 11,
        Change_Control = 12,
        Set_LOGO_Effect = 13, //设置LOGO灯效果
        Transform_Contrlo = 14,//RGB与单键转换
        Change_Key_Function = 15, // 切换按键功能
        Only_Switch_Combobox = 16 //只切换下拉列表框
    }
    
    /// <summary>
    /// 回传数据接口
    /// </summary>
    /// <param name="data"></param>
    public delegate void BackData(byte[] data);


    /// <summary>
    /// 模块管理器接口
    /// </summary>
    public interface Module_Manager
    {
        /// <summary>
        /// 给模块发送数据
        /// </summary>
        /// <param name="data">数据内容</param>
        void SendDataToDevice(byte[] data);

        /// <summary>
        /// 接受模块现回传的数据
        /// </summary>
        event BackData BackDataFromDevice;
    }

    //2021.01.06 Protection module IF
    public delegate void CloseDongleUIEvent();

    /// <summary>
    /// 设备接口
    /// </summary>
    public interface IDeviceAction
    {
        /// <summary>
        /// Handle the event when WM_COPYDATA is Coming in. 
        /// </summary>
        /// <param name="stuCopyData"></param>
        /// <param name="lParam"></param>
        void OnCopyData(COPYDATASTRUCT stuCopyData, System.IntPtr lParam);

        /// <summary>
        /// 初始化UI,执行一次
        /// </summary>
        /// <param name="objJson"></param>
        /// <param name="strTheme"></param>
        /// <param name="strLanguage"></param>
        /// <returns></returns>
        bool OnInitialize(object objJson, string strTheme, string strLanguage);

        /// <summary>
        /// UI 结束
        /// </summary>
        void OnExit();

        /// <summary>
        /// 设备接入
        /// </summary>
        /// <param name="strDevicePath"></param>
        /// <returns></returns>
        bool OnDeviceArrival(string strDevicePath);

        /// <summary>
        /// 设备移除
        /// </summary>
        /// <param name="strDevicePath"></param>
        /// <returns></returns>
        bool OnDeviceRemoved(string strDevicePath);

        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="strContext"></param>
        void OnUpdateData(string strContext);

        /// <summary>
        /// 显示UI 页面
        /// </summary>
        /// <param name="bShow"></param>
        /// <param name="strContext"></param>
        void OnShow(bool bShow, string strContext);

        /// <summary>
        /// 切换主题
        /// </summary>
        /// <param name="strNewTheme"></param>
        /// <returns></returns>
        void OnThemeChanged(string strNewTheme);

        /// <summary>
        /// 切换语言
        /// </summary>
        /// <param name="strNewLanguage"></param>
        void OnLanguageChanged(string strNewLanguage);
        /// <summary>
        /// 加载宏的接口
        /// </summary>
        /// <param name="strMacro"></param>
        void OnMacroChanged(string strMacro);
    }//end IDevice Interface
}//end DeviceUILibrary Namespace
