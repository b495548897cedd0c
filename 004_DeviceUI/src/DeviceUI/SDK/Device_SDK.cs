/*
 * Wraps the native DaemonApi.dll keyboard interface in static C# methods, together with the Pack=1
 * structs that define the exact bytes passed to and from it. Each wrapper wraps the device
 * identifier string in a new StringBuilder, which is marshalled as a wide string. Reading methods
 * serialize a default struct to get a buffer of the right size, let the native call fill it, and
 * then decode the same bytes back into the struct. Profile-name methods translate between the
 * localized onboard-profile label shown in the UI and the literal name "板载配置" that the device
 * stores. The only shared state is two mutable static byte fields.
 */
using DeviceUI;
using MacroUI;
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using static DeviceUI.SDK.kmp_SDK;
using static MacroUI.MacroAPI;

namespace DeviceUI.SDK
{
    /// <summary>
    /// Every member is static, so the class holds no per-instance state and callers pass the device
    /// identifier to each method.
    /// </summary>
    public class Device_SDK
    {

        #region 宏和枚举
        /// <summary>
        /// This is a public static field that is not readonly, so any caller can change it for the
        /// whole process.
        /// </summary>
        public static byte KEY_ADDRESS_1 = 1; //按键1的值
        /// <summary>
        /// Every key call here (SetKeyFunction, SetMacro, GetKeyFunction) passes this layer value,
        /// so changing this mutable static retargets all three at once.
        /// </summary>
        public static byte KEYBOARD_LAYER_LEVEL_NORMAL = 0x00; //通常 TYPE
        #region 一些运行时用到的自定义结构体
        /// <summary>
        /// With Pack=1 every struct's size is the plain sum of its fields, so this pair is exactly
        /// 2 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BUTTON_FUNCTION_DATA
        {
            public byte cbFunctionIndex;
            public byte cbFunctionParam;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_ITEM1
        {
            /// <summary>
            /// The header comes from kmp_SDK and is followed directly by the 181-byte MACRO_DATA
            /// block, with no padding between them.
            /// </summary>
            public kmp_SDK.DEVICE_DATA_HEAD Head;
            public MACRO_DATA Data;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_LIGHT_INFO
        {
            public byte cbLightOn;              //灯光是否启用(仅KLIGHT)

            public byte cbLightEffect;          //灯光效果。
                                                //   参见"LIGHT_EFFECT_XXX"宏。
            public byte cbLightBrightness;      //灯光亮度。0xFF 代表最亮
            public byte cbLightSpeed;           //灯光动画的速度。数值越高，动画越快

            /// <summary>
            /// The five single-byte fields take 5 bytes, and the colour array adds 7 × 3 = 21, so
            /// the whole light block is 26 bytes.
            /// </summary>
            public byte cbCurrentledColorIndexe;//Led编号

            /// <summary>
            /// ByValArray needs the managed array to hold the declared 7 entries when the struct is
            /// serialized.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public LED_COLOR[] LedColor;

        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FunctionParam
        {
            /// <summary>
            /// Wrapping one MACRO_DATA_EX2 lets PROFILE_TYPE declare a fixed array of 68 of them.
            /// </summary>
            public MACRO_DATA_EX2 FUNCTION_PARAM_ITEM;
        }

        /// <summary>
        /// Holds two single-byte distances, 2 bytes per key, and is used both per key in
        /// PROFILE_TYPE and inside the translate entries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_RAPID_TRIGGER_INFO
        {
            public byte cbMakeDistance;
            public byte cbBreakDistance;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LED_COLOR
        {
            public byte cbRed;
            public byte cbGreen;
            public byte cbBlue;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LONG_FUNCTION_PARAM_ITEM
        {
            /// <summary>
            /// This is an opaque fixed block of 1660 bytes that is not interpreted as fields.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1660)]
            public byte[] LONG_FUNCTION_PARAM_ITEM_SIZE;
        }


        /// <summary>
        /// StdCall matches the native callback convention. The native side reports the device path,
        /// a code and a pointer with its byte count. Because native code keeps a function pointer,
        /// the delegate passed to DeviceApi_OpenDevice must stay referenced for as long as it may
        /// be called.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void LPFN_FW_UPDATE_PROGRESS([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, uint _dwCode, nint _lpcbData, uint _dwDataBytes);

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA
        {
            /// <summary>
            /// This is a raw block of 181 bytes that makes up the payload half of
            /// DEVICE_DATA_ITEM1.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 181, ArraySubType = UnmanagedType.Struct)]
            public byte[] KeyTable;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX1
        {
            /// <summary>
            /// The header spans bytes 0–795 (796 bytes), so the 64 reserve bytes put MacroData at
            /// offset 860, the same offset as in MACRO_DATA_EX2.
            /// </summary>
            public MACRO_DATA_EX_HEAD Head;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] cbReserve;
            public DEVICE_DATA_ITEM1 MacroData;
        }

        /// <summary>
        /// This is the flattened form of MACRO_DATA_EX1. Its fields repeat the header inline, so
        /// both structs describe the same byte layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX2
        {
            public UInt32 dwVersion;            // [0:3]

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szMacroID;            // [4:131]

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 520)]
            public byte[] szDesc;               // [132:651]

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szAuthor;             // [652:779]

            /// <summary>
            /// SYSTEMTIME is eight ushorts, which is 16 bytes, and that is why the next field
            /// starts at 796.
            /// </summary>
            public SYSTEMTIME stCreate;         // [780:795]

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] cbReserve;            // [796:859]

            public DEVICE_DATA_ITEM1 MacroData; // [860:N]

        }

        /// <summary>
        /// The header totals 796 bytes: 4 + 128 + 520 + 128 + 16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX_HEAD
        {
            public UInt32 dwVersion;            // [0:3]

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szMacroID;            // [4:131]

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 520)]
            public byte[] szDesc;               // [132:651]

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szAuthor;             // [652:779]

            public SYSTEMTIME stCreate;         // [780:795]  
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MULTI_KEY_RAPID_TRIGGER_INFO
        {
            public byte cbDistance;     // 陷阱键触发距离。
            public byte cbVkCode;       // 陷阱建键码。                          
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PROFILE_TYPE
        {
            /// <summary>
            /// Each of the three tables has 68 entries, one per key slot. The key table is 68 × 2 =
            /// 136 bytes and the rapid-trigger table is also 136 bytes. The light block adds 26
            /// bytes at the end, while the size of each FunctionParam entry depends on
            /// DEVICE_DATA_HEAD.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 68)]
            public BUTTON_FUNCTION_DATA[] KeyTable;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 68, ArraySubType = UnmanagedType.Struct)]
            public FunctionParam[] FunctionParamTable;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 68)]
            public KEY_RAPID_TRIGGER_INFO[] RapidTriggerTable;

            public DEVICE_LIGHT_INFO LightInfo;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RAPID_TRIGGER_TRANSLATE_INFO
        {
            /// <summary>
            /// The index byte selects the key, and the 2-byte distance pair follows it, so one
            /// entry is 3 bytes.
            /// </summary>
            public byte cbIndex;
            public KEY_RAPID_TRIGGER_INFO Data;
        }

        [StructLayout(LayoutKind.Sequential, Pack =1)]
        public struct SHORT_FUNCTION_PARAM_ITEM
        {
            /// <summary>
            /// This is an opaque fixed block of 38 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 38)]
            public byte[] SHORT_FUNCTION_PARAM_ITEM_SIZE;
        }

        /// <summary>
        /// The field order matches the Win32 SYSTEMTIME: eight 16-bit fields totalling 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RAPID_TRIGGER_TRANSLATE_TABLE
        {
            /// <summary>
            /// Serialized, this table is 68 × 3 = 204 bytes, whatever count SetTRIGGER_TRANSLATE
            /// later reports.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 68)]
            public RAPID_TRIGGER_TRANSLATE_INFO[] TranslateTable;
        }


        #endregion
        #endregion

        #region 参数类型

        #region 板子操作库文件路径
        /// <summary>
        /// 对设备进行操作，建立连接
        /// </summary>
        /// <param name="_lpszDevicePath">需要操作的设备ID</param>
        [DllImport("DaemonApi.dll")]
        public static extern bool DeviceApi_OpenDevice([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc);

        /// <summary>
        /// 取消设备操作
        /// </summary>
        [DllImport("DaemonApi.dll")]
        public static extern bool DeviceApi_CloseDevice([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath);

        /// <summary>
        /// 获取固件版本号
        /// </summary>
        /// <param name="_lpwVersion">bit0.bit1.000</param>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_GetFirmwareVersion([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte[] _lpwVersion);

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_RestoreFactory([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte _cbType);

        /// <summary>
        /// 保存当前配置到flash
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_Apply([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, int _dwCode);

        /// <summary>
        /// 设置所有按键rapidtrigger
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_SetAllRapidTriggle([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,byte cbMakeDistance,byte cbBreakDistance);

        /// <summary>
        /// 设置宏
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_SetKeyMacro([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte _cbLayerLevel, byte _cbKeyAddress, byte[] _pcbMacroData, int _dwMacroDataSize);

        /// <summary>
        /// 获取宏
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_GetKeyMacro([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte _cbLayerLevel, byte _cbKeyAddress, byte[] _pcbMacroData, int _dwMacroDataSize);


        /// <summary>
        /// 设置按键功能
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_SetKeyFunction([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte _cbLayerLevel, byte _cbKeyAddress, byte _cbFunctionID, byte[] _pcbFunctionData, int _dwFunctionDataSize);

        /// <summary>
        /// 获取宏或者功能
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_GetKeyFunction([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte _cbLayerLevel, byte _cbKeyAddress, byte[] _lpcbFunctionID, byte[] _lpcbFunctionData, out int _lpdwFunctionDataSize);


        /// <summary>
        /// 设置灯光
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_SetPrefinedLight([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte[] _lpcbLigtData, byte _cbLightDataSize);

        /// <summary>
        /// 获取灯光
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_GetPrefinedLight([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte[] _lpcbLigtData, byte _cbLightDataSize);



        /// <summary>
        /// 获取配置总数
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern int DeviceApi_GetProfileCount([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath);


        /// <summary>
        /// 通过Index获取指定配置的名称
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_GetProfileName([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, int _dwProfileInde, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName, byte _cbProfileNameLenght);

        /// <summary>
        /// 修改配置名称
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_SetProfileName([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszOldProfileName, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszNewProfileName);


        /// <summary>
        /// 获取当前使用的配置名称
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_GetCurrentProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte[] _pdwProfileIndex, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName, byte _cbProfileNameLenght);

        /// <summary>
        /// 设置当前使用的配置名称
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_SetCurrentProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName);

        /// <summary>
        /// 获取配置数据
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_GetProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName, byte[] _lpcbProfileData, int _dwProfileDataSize);

        /// <summary>
        /// 设置配置数据
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_SetProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName, byte[] _lpcbProfileData, int _dwProfileDataSize);

        /// <summary>
        /// 添加配置
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_AddProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName);

        /// <summary>
        /// 删除配置
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_DeleteProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName);

        /// <summary>
        /// 导入配置
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_ImportProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName, byte _cbProfileNameSize, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileFile);

        /// <summary>
        /// 导出配置
        /// </summary>
        [DllImport("DaemonApi.dll")]
        static extern bool DeviceApi_ExportProfile([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileName, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszProfileFile);


        /// <summary>
        /// 获取快速键配置数据
        /// </summary>
        [DllImport("DaemonApi.dll")] private static extern bool DeviceApi_GetRapidTriggle([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte[] _pcbRapidTriggleData, out int _lpdwRapidTriggleDataSize);

        /// <summary>
        /// 设置快速键配置数据
        /// </summary>
        [DllImport("DaemonApi.dll")] private static extern bool DeviceApi_SetRapidTriggle([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, byte[] _pcbRapidTriggleData, byte _lpdwRapidTriggleDataSize);


        #endregion
        /// <summary>
        /// 获取固件版本号
        /// </summary>
        public static byte GetFirmwareVersion(string DEVID)
        {
            // The native call writes into a zeroed 4-byte buffer, but only the first byte is
            // returned. If the call leaves the buffer untouched, the result is 0.
            byte[] data = new byte[4];
            DeviceApi_GetFirmwareVersion(new StringBuilder().Append(DEVID), data);
            return data[0];
        }

        /// <summary>
        /// 获取配置数量 
        /// </summary>
        public static int GetProfileCount(string id)
        {
            // The native count is passed through unchanged. GetProfileName loops over it, so a
            // count of zero or less produces a list holding only the add entry.
            return DeviceApi_GetProfileCount(new StringBuilder().Append(id));
        }

        /// <summary>
        /// 从flash中获取所有的配置文件名
        /// </summary>
        public static ObservableCollection<ProfileName> GetProfileName(string DEVID)
        {
            // The capacity of 128 both allocates the receive buffer and is passed as its size
            // limit. The same builder is reused on every iteration, so each native call overwrites
            // the previous name.
            var name = new StringBuilder(128);
            var profileName = new ObservableCollection<ProfileName>();

            int Count = GetProfileCount(DEVID);
            for (int i = 0; i < Count; i++)
            {
                DeviceApi_GetProfileName(new StringBuilder(DEVID), i, name, Convert.ToByte((name.Capacity)));
                // Slots that return an empty name are skipped, so the Index values in the result
                // can have gaps.
                if (name.Length > 0)
                    if (Internationalization.FindString("Utility.Profile.Onboard") == name.ToString())
                    {
                        // When the stored name already equals the localized onboard label, the
                        // entry is shown with its edit and delete buttons hidden.
                        profileName.Add(new ProfileName() { Index = i, Name = name.ToString(), ConventName = name.ToString(), Add = Visibility.Collapsed, ShowTxt = Visibility.Visible, Edit = Visibility.Hidden, Delete = Visibility.Hidden });
                    }
                    else if ("板载配置" == name.ToString())
                    {
                        // The literal stored name is replaced by the localized label for display.
                        // GetProfile, SetCurrentProfile and ExportProfile map that label back to
                        // the literal before calling the device.
                        name.Clear().Append(Internationalization.FindString("Utility.Profile.Onboard"));
                        profileName.Add(new ProfileName() { Index = i, Name = name.ToString(), ConventName = name.ToString(), Add = Visibility.Collapsed, ShowTxt = Visibility.Visible, Edit = Visibility.Hidden, Delete = Visibility.Hidden });
                    }
                    else
                    {
                        // Any other profile gets its edit and delete buttons shown.
                        profileName.Add(new ProfileName() { Index = i, Name = name.ToString(), ConventName = name.ToString(), Add = Visibility.Collapsed, ShowTxt = Visibility.Visible, Edit = Visibility.Visible, Delete = Visibility.Visible });
                    }
            }

            // A sentinel entry with Index 1000 and ConventName "Add" is always appended last and
            // shows only the add button. For example, a count of 3 with no empty names gives 4
            // items.
            profileName.Add(new ProfileName() { Index = 1000, Name = Internationalization.FindString("Utility.Profile.AddProfile"), ConventName = "Add", Add = Visibility.Visible, ShowTxt = Visibility.Collapsed, Edit = Visibility.Hidden, Delete = Visibility.Hidden });
            return profileName;
        }

        /// <summary>
        /// 设置灯光
        /// </summary>
        public static bool SettingLight(string DEVID, PROFILE_TYPE _TYPE)
        {
            //写入数据
            byte[] data = StructToBytes(_TYPE.LightInfo);
            // Only the 26-byte LightInfo part of the profile is sent, and its length fits the
            // byte-sized size parameter.
            return DeviceApi_SetPrefinedLight(new StringBuilder(DEVID), data, (byte)data.Length);
        }

        /// <summary>
        /// 按名字读取配置信息
        /// </summary>  
        public static PROFILE_TYPE GetProfile(string DEVID, string name)
        {
            // The localized onboard label is mapped back to the literal name the device stores,
            // because the native lookup is by stored name.
            if (name == Internationalization.FindString("Utility.Profile.Onboard"))
            {
                name = "板载配置";
            }
            var Name = new StringBuilder(name);
            // Serializing a default PROFILE_TYPE yields a buffer of the struct's full marshalled
            // size, and that length is passed as the capacity.
            byte[] buffer = StructToBytes(new PROFILE_TYPE());
            DeviceApi_GetProfile(new StringBuilder(DEVID), Name, buffer, (buffer.Length));
            // The buffer is decoded whatever the native call returns, so the caller gets the
            // struct form of whatever bytes the buffer holds.
            PROFILE_TYPE buf = (PROFILE_TYPE)ByteToStruct(buffer, typeof(PROFILE_TYPE));
            Marshal.SizeOf(typeof(FunctionParam));

            return buf;
        }

        /// <summary>
        /// 获取灯光信息
        /// </summary>
        public static void GetLight(string Devid)
        {
            byte[] buffer = StructToBytes(new DEVICE_LIGHT_INFO());
            DeviceApi_GetPrefinedLight(new StringBuilder(Devid), buffer, (byte)buffer.Length);
        }

        /// <summary>
        /// 设置按键功能
        /// </summary>
        public static bool SetKeyFunction(string devid, byte KEY_ADDRESS, byte cbFunctionIndex)
        {
            // The payload is always a default BUTTON_FUNCTION_DATA, two zero bytes. Only the key
            // address and the function index argument vary between calls.
            var data = StructToBytes(new BUTTON_FUNCTION_DATA());
            return DeviceApi_SetKeyFunction(new StringBuilder(devid), KEYBOARD_LAYER_LEVEL_NORMAL, KEY_ADDRESS, cbFunctionIndex, data, data.Length);
        }
        /// <summary>
        /// 设置宏
        /// </summary>
        public static bool SetMacro(string devid, byte KEY_ADDRESS,byte cbFunctionIndex,MACRO_DATA_EX Macro)
        {            
            // The macro struct is serialized and sent as the function payload through the same
            // native SetKeyFunction entry, on the normal layer.
            var data = StructToBytes(Macro);
            return DeviceApi_SetKeyFunction(new StringBuilder(devid), KEYBOARD_LAYER_LEVEL_NORMAL, KEY_ADDRESS, cbFunctionIndex, data, data.Length);
        }

        /// <summary>
        /// 获取按键功能
        /// </summary>
        public static MACRO_DATA_EX GetKeyFunction(string DEVID, byte Key, byte FunctionIndex)
        {
            // The buffer is sized from a default MACRO_DATA_EX, and its length is the capacity
            // handed to the native call.
            byte[] buffer = StructToBytes(new MACRO_DATA_EX());
            // The requested function index goes in the first byte of a 2-byte id buffer that the
            // native call receives.
            byte[] FunctionID = new byte[] { FunctionIndex, 0 };
            int size = buffer.Length;
            // The size out-parameter is overwritten by the call but is not used afterwards, and
            // the whole buffer is decoded.
            DeviceApi_GetKeyFunction(new StringBuilder(DEVID), KEYBOARD_LAYER_LEVEL_NORMAL, Key, FunctionID, buffer, out size);
            return (MACRO_DATA_EX)ByteToStruct(buffer, typeof(MACRO_DATA_EX));
            
        }

        /// <summary>
        /// 获取单键位Rapid信息
        /// </summary>  
        public static RAPID_TRIGGER_TRANSLATE_INFO GetKEY_RAPID_TRIGGER_INFO(string DEVICE, byte i)
        {
            // The key index is written into the first byte of the 3-byte buffer before the call.
            // The same buffer is then decoded, so it works as both request and reply.
            byte[] buf = StructToBytes(new RAPID_TRIGGER_TRANSLATE_INFO() { cbIndex = i });
            int length = buf.Length;
            DeviceApi_GetRapidTriggle(new StringBuilder(DEVICE), buf, out length);
            return (RAPID_TRIGGER_TRANSLATE_INFO)ByteToStruct(buf, typeof(RAPID_TRIGGER_TRANSLATE_INFO));
        }

        /// <summary>
        /// 设置单键位快速键数据
        /// </summary>
        public static bool SetTRIGGER_TRANSLATE(string DEVID, RAPID_TRIGGER_TRANSLATE_INFO[] list, byte size)
        {
            // The caller's array is embedded in the 68-entry table before serialization.
            RAPID_TRIGGER_TRANSLATE_TABLE table;
            table = new RAPID_TRIGGER_TRANSLATE_TABLE();
            table.TranslateTable = list;
            // The reported length is 3 bytes per entry times size, truncated to a byte. For
            // example, size 10 gives 30, and size 86 gives 258, which wraps to 2. The list must
            // have at least one element, because element 0 is measured.
            byte length = (byte)(Marshal.SizeOf(table.TranslateTable[0]) * size);
            // The whole table is serialized, and the length argument tells the native call how
            // many of its leading bytes count.
            byte[] buf = StructToBytes(table);

            return DeviceApi_SetRapidTriggle(new StringBuilder(DEVID), buf, length);
        }

        /// <summary>
        /// 添加配置文件
        /// </summary>
        public static bool AddProfile(string DEVID, string name)
        {
            return DeviceApi_AddProfile(new StringBuilder(DEVID), new StringBuilder(name));
        }

        /// <summary>
        /// 获取当前配置
        /// </summary>
        public static string GetCurrentProfile(string DEVID)
        {
            // The name buffer holds up to 32 characters. The 4-byte profile-index output is
            // discarded, and no localized-label translation is applied to the returned name.
            byte lenth = 32;
            var NAME = new StringBuilder(lenth);
            DeviceApi_GetCurrentProfile(new StringBuilder(DEVID), new byte[4], NAME, lenth);
            return NAME.ToString();
        }

        /// <summary>
        /// 修改当前配置
        /// </summary>
        public static bool SetCurrentProfile(string DEVID, string NAME)
        {
            // The localized onboard label is converted back to the stored literal before the
            // profile is selected.
            if (NAME == Internationalization.FindString("Utility.Profile.Onboard"))
            {
                NAME = "板载配置";
            }
            return DeviceApi_SetCurrentProfile(new StringBuilder(DEVID), new StringBuilder(NAME));
        }

        /// <summary>
        /// 删除配置
        /// </summary>
        public static bool DeleteProfile(string DEVID, string name)
        {
            // The name is passed as given, without the onboard-label translation used by
            // GetProfile.
            return DeviceApi_DeleteProfile(new StringBuilder(DEVID), new StringBuilder(name));
        }

        //导入配置
        public static bool ImportProfile(string DEVID, string path, string name)
        {
            var profileName = new StringBuilder(name);
            // The length is the profile name's count of UTF-16 characters cast to a byte, so names
            // longer than 255 characters wrap under the default unchecked conversion.
            return DeviceApi_ImportProfile(new StringBuilder(DEVID), profileName, (byte)profileName.Length, new StringBuilder(path));
        }

        //导出配置
        public static bool ExportProfile(string DEVID, string path, string name)
        {
            // The localized onboard label is mapped to the stored literal so the export can find
            // the profile on the device.
            if (name == Internationalization.FindString("Utility.Profile.Onboard"))
            {
                name = "板载配置";
            }
            return DeviceApi_ExportProfile(new StringBuilder(DEVID), new StringBuilder(name), new StringBuilder(path));
        }

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <param name="functon">0:恢复默认设置</param>
        public static bool All_RestoreFactory(string ID, byte functon)
        {
            // The type byte is forwarded unchanged, and per the parameter note, 0 restores the
            // default settings.
            return DeviceApi_RestoreFactory(new StringBuilder(ID), functon);
        }

        /// <summary>
        /// 设置配置名称
        /// </summary>
        public static bool SetProfileName(string id, string oldname, string newname)
        {
            // Both names are sent exactly as given, with no onboard-label translation.
            return DeviceApi_SetProfileName(new StringBuilder(id), new StringBuilder(oldname), new StringBuilder(newname));
        }

        /// <summary>
        /// 设置所有按键rapidtrigger
        /// </summary>
        public static bool SetAllRapidTriggle(string ID, byte cbMakeDistance, byte cbBreakDistance)
        {
            // One make and break distance pair is applied to every key in a single native call.
            return DeviceApi_SetAllRapidTriggle(new StringBuilder(ID), cbMakeDistance, cbBreakDistance);
        }
        #endregion
    }
}
