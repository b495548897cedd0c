/*
 * Declares the MacroApi.dll entry points for listing, reading, adding, deleting, importing and
 * exporting macros, along with the structures they exchange. Overloads with and without a device
 * path are separate native signatures, and a null StringBuilder is sent as a null pointer. Every
 * structure uses one-byte packing, so the managed layout matches the native one byte for byte, and
 * any field change must be mirrored on the native side. Path and ID strings are marshalled as
 * UTF-16 pointers, while text inside the structures is raw bytes that MacroHelp.GetStrID decodes.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace MacroUI
{
    public class MacroAPI
    {
        #region 也可以通过C调用
        [DllImport("MacroApi.dll")]
        public static extern void MacroApi_Export1(MACRO_DATA_EX _pMacroEx, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszMacroFilePath);

        [DllImport("MacroApi.dll")]
        public static extern void MacroApi_Export2([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszMacroID, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszMacroFilePath);

        [DllImport("MacroApi.dll")]
        public static extern bool MacroApi_Import([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszMacroFilePath, ref MACRO_DATA_EX mACRO_DATA);

        /// <summary>
        /// The structure is passed by reference so the native code can write the macro into it; the
        /// ID travels as UTF-16 text.
        /// </summary>
        [DllImport("MacroApi.dll")]
        public static extern bool MacroApi_Get2([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder ID, ref MACRO_DATA_EX mACRO);

        [DllImport("MacroApi.dll")]
        public static extern bool MacroApi_UpdateMacroHead([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, MACRO_DATA_EX_HEAD mACRO);

        [DllImport("MacroApi.dll")]
        public static extern bool MacroApi_Delete([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder ID);

        [DllImport("MacroApi.dll")]
        public static extern bool MacroApi_Delete([MarshalAs(UnmanagedType.LPWStr)] StringBuilder ID);

        /// <summary>
        /// The shown callers pass a zero-based index, looping from 0 up to MacroApi_GetCount minus
        /// one.
        /// </summary>
        [DllImport("MacroApi.dll")]
        public static extern bool MacroApi_Get1([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, int index, ref MACRO_DATA_EX mACRO);

        [DllImport("MacroApi.dll")]
        public static extern bool MacroApi_Get1(int index, ref MACRO_DATA_EX mACRO);

        [DllImport("MacroApi.dll")]
        public static extern int MacroApi_GetCount([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath);

        [DllImport("MacroApi.dll")]
        public static extern int MacroApi_GetCount();

        [DllImport("MacroApi.dll")]
        public static extern bool MacroApi_Add([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, MACRO_DATA_EX mACRO);

        [DllImport("MacroApi.dll")]
        public static extern bool MacroApi_Add(MACRO_DATA_EX mACRO);
        #endregion 也可以通过C调用
        /// <summary>
        /// 记录设备名的结构
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_HEAD
        {
            /// <summary>
            /// The 2 bytes of wSize plus 32 name bytes make this header 34 bytes.
            /// </summary>
            public ushort wSize;

            //长度32可以自己修改
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] chName;
        }

        /// <summary>
        /// 设备中的一条数据宏数据
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_ITEM
        {
            //此参数用于指定设备的名称
            public DEVICE_DATA_HEAD Head;
            /// <summary>
            /// The 34-byte head plus the 766-byte MACRO_DATA gives 800 bytes per item.
            /// </summary>
            public MACRO_DATA Data;
        }

        ///<summary>
        ///设置宏的具体数据
        ///</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA
        {
            ///<summary>
            ///按键类型
            ///</summary>
            public byte cbFlag;
            ///<summary>
            ///多个键码
            ///</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255, ArraySubType = UnmanagedType.Struct)]
            public MACRO_KEY_DATA[] KeyTable;
        }

        ///<summary>
        ///设置宏的具体数据
        ///</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX
        {
            /// <summary>
            /// The head is 4 + 128 + 520 + 128 + 16 = 796 bytes, so the whole structure is 796 + 64
            /// + 800 = 1660 bytes, and the native definition must have the same size.
            /// </summary>
            public MACRO_DATA_EX_HEAD Head;
            /// <summary>
            /// Any array assigned before a call must have exactly SizeConst elements, or
            /// marshalling throws ArgumentException; this holds for every ByValArray field here.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] cbReserve;
            public DEVICE_DATA_ITEM MacroData;
        }

        ///<summary>
        ///设置宏的具体数据
        ///</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX_HEAD
        {
            ///<summary>
            ///版本
            ///</summary>
            public uint dwVersion;
            ///<summary>
            ///宏ID
            ///</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szMacroID;
            ///<summary>
            ///描述
            ///</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 520)]
            public byte[] szDesc;
            ///<summary>
            ///作者
            ///</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] szAuthor;
            ///<summary>
            ///录制时间
            ///</summary>
            public SYSTEMTIME stCreate;
        }

        ///<summary>
        ///设置宏KEY的具体数据
        ///</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_KEY_DATA
        {
            /// <summary>
            /// Each key entry is 3 bytes (1 + 2, with no padding under Pack = 1), so the 255-entry
            /// KeyTable takes 765 bytes and MACRO_DATA takes 766 with cbFlag.
            /// </summary>
            public byte cbVkCode;
            public ushort wHeigSpanTime_LowKeyState;
        }
    

        /// <summary>
        /// 时间格式
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SYSTEMTIME
        {
            /// <summary>
            /// Eight 16-bit fields in the same order as the Win32 SYSTEMTIME, 16 bytes in all.
            /// </summary>
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

    }
}
