/*
 * Wraps kmpDaemonSDK.dll for one device family. Packed structs (Pack = 1) mirror the device's
 * binary layouts for profiles, key functions, macros, lighting, version, battery and device info.
 * P/Invoke declarations open and close a device by path with a data callback and send commands as
 * byte buffers. Typical flow: build a struct, turn it into bytes with StructToBytes, and pass the
 * array to an import such as ApplyStruct; ByteToStruct turns a reply buffer back into a struct.
 * The same file holds the Macro, ProfileNameEditClass and ProfileName classes, which raise
 * PropertyChanged for WPF binding.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;

namespace DeviceUI.SDK
{
    /// <summary>
    /// Every struct here uses Pack = 1, so fields lie back to back with no padding, and the sizes
    /// below are plain sums of field sizes.
    /// </summary>
    public class kmp_SDK
    {
        /// <summary>
        /// 34 bytes: a 2-byte wSize followed by a fixed 32-byte chName array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_DATA_HEAD
        {
            public ushort wSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] chName;
        }

        /// <summary>
        /// 2 bytes: a function index and one parameter byte per key.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BUTTON_FUNCTION_DATA
        {
            public byte cbFunctionIndex;
            public byte cbFunctionParam;
        }

        /// <summary>
        /// 3 bytes per macro step: 1-byte cbVkCode plus 2-byte wKeyState_SpanTime.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_KEY_DATA
        {
            public byte cbVkCode;
            public ushort wKeyState_SpanTime;
        }

        /// <summary>
        /// 181 bytes: 1 flag byte plus 60 steps of 3 bytes (1 + 60 × 3).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA
        {
            public byte cbFlag;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            public MACRO_KEY_DATA[] KeyTable;
        }

        /// <summary>
        /// Explicit layout puts both fields at offset 0, so in unmanaged form the 181 raw bytes and
        /// the MACRO_DATA view occupy the same storage, and the struct is 181 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1)]
        public struct FUNCTION_PARAM_TYPE
        {
            [FieldOffset(0)]
            public MACRO_DATA mACRO_DATA;

            [FieldOffset(0)]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 181)]
            public byte[] FunctionParamData;
        }

        /// <summary>
        /// 215 bytes: a 34-byte head followed by 181 bytes of parameter data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FUNCTION_PARAM_ITEM
        {
            public DEVICE_DATA_HEAD Head;
            public FUNCTION_PARAM_TYPE Data;
        }

        /// <summary>
        /// 4887 bytes in total: ProfileData (587) plus 20 parameter items of 215 bytes (4300).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct POC_KEYBOARD_PROFILE
        {
            public ProfileData profileData;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public FUNCTION_PARAM_ITEM[] FunctionParamTable;
        }

        /// <summary>
        /// 587 bytes: 95 key entries of 2 bytes (190), 3 bytes of custom data, 2 reserved bytes and
        /// 392 bytes of lighting.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ProfileData
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 95)]
            public BUTTON_FUNCTION_DATA[] KeyFunctionTable;
            public POC_KEYBOARD_CUSTOM_DATA CustomData;
            public UInt16 wReserve;
            public Lights lights;
        }

        /// <summary>
        /// 392 bytes: five single-byte settings, 3 reserved bytes and 8 palettes of 48 bytes each.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Lights
        {
            public byte cbBrightOrEffect_Light;
            public byte cbCurrentColorPaletteIndex;
            public byte cbRainbowOrBreath_Speed;
            public byte cbReserveOrShockWave_Speed;
            public byte cbSolidColorIndex;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] cbReserve;
            /// <summary>
            /// Each LED_COLOR_Array holds 16 three-byte colors, so the 8 palettes take 8 × 16 × 3 =
            /// 384 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
            public LED_COLOR_Array[] ColorPalette;
        }

        /// <summary>
        /// 6 bytes: 2-byte wDeviceVersion, 3 bytes of cbOtherInfo and 1-byte cbProtocolVersion.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CMD_DATA_DEVICE_VERSION
        {
            public UInt16 wDeviceVersion;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] cbOtherInfo;

            public byte cbProtocolVersion;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CMD_DATA_DEVICE_BATTERY
        {
            public UInt16 wVoltage;

            public byte cbBatteryPercent_ChargingFlag;
        }

        /// <summary>
        /// 20 bytes: a 4-byte dwChangeFlag and a 16-byte cbDetailInfo array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CMD_DATA_DEVICE_DATA_CHANGE_FALG
        {
            public Int32 dwChangeFlag;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] cbDetailInfo;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DEVICE_INFO
        {
            public CMD_DATA_DEVICE_VERSION Version;
            public CMD_DATA_DEVICE_BATTERY Battery;
            public CMD_DATA_DEVICE_DATA_CHANGE_FALG ChangeFlag;
            public byte cbCurrentProfileIndex;
            /// <summary>
            /// With no MarshalAs on it, a bool field is marshalled by default as a 4-byte Win32
            /// BOOL, not 1 byte.
            /// </summary>
            public bool bOnlineFlag;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public Char[] szDeviceName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public Char[] szSN;
        }

        /// <summary>
        /// Command code passed by ApplyStruct; the byte widens to the Int32 _dwCode parameter.
        /// </summary>
        public static byte CMD_ID_SET_LIGHT_EFFECT_DETAIL = 0x46;

        /// <summary>
        /// Signature of the callback the DLL invokes with a device path, a reference to the first
        /// data byte and the byte count. The delegate instance given to kmpDaemonSDK_OpenDevice
        /// must stay referenced while the device is open, because the garbage collector does not
        /// track references held by native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]

        public delegate void LPFN_DEVICE_DATA_PROC([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, ref byte _lpcbData, Int32 _dwDataBytes);


        /// <summary>
        /// Opens a device by path and registers the data callback; returns the native BOOL as a
        /// bool.
        /// </summary>
        [DllImport("kmpDaemonSDK.dll", EntryPoint = "kmpDaemonSDK_OpenDevice")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern Boolean kmpDaemonSDK_OpenDevice([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, LPFN_DEVICE_DATA_PROC _lpfnDeviceDataProc);

        [DllImport("kmpDaemonSDK.dll", EntryPoint = "kmpDaemonSDK_CloseDevice")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern Boolean kmpDaemonSDK_CloseDevice([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath);

        /// <summary>
        /// Sends one key assignment: key index, function code and a parameter buffer with its
        /// length.
        /// </summary>
        [DllImport("kmpDaemonSDK.dll", EntryPoint = "kmpDaemonSDK_SetButtonFunction2")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern Boolean kmpDaemonSDK_SetButtonFunction2([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, byte _cbButtonIndex, byte _cbFunction, byte[] _lpInData, Int32 _dwInDataSize);

        /// <summary>
        /// Generic command call taking a code, an output buffer and an input buffer, each passed
        /// with its own length.
        /// </summary>
        [DllImport("kmpDaemonSDK.dll", EntryPoint = "kmpDaemonSDK_InvokeFunction")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern Boolean kmpDaemonSDK_InvokeFunction([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, Int32 _dwCode, byte[] _lpOutData, Int32 _dwOutDataSize, byte[] _lpInData, Int32 _dwInDataSize);

        /// <summary>
        /// Sends a lighting-detail command and passes the same array as both the output and the
        /// input buffer, with its full length for each. The device ID is wrapped in a StringBuilder
        /// so it marshals as a wide string.
        /// </summary>
        public static bool ApplyStruct(string DeviceID, byte[] byData)
        {
            return kmpDaemonSDK_InvokeFunction(new StringBuilder(DeviceID), CMD_ID_SET_LIGHT_EFFECT_DETAIL, byData, byData.Length, byData, byData.Length);
        }

        [DllImport("kmpDaemonSDK.dll", EntryPoint = "kmpDaemonSDK_TestGet")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern Boolean kmpDaemonSDK_TestGet([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, byte[] _lpInData, Int32 _dwInDataSize);
        [DllImport("kmpDaemonSDK.dll", EntryPoint = "kmpDaemonSDK_TestSet")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern Boolean kmpDaemonSDK_TestSet([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDonglePath, byte[] _lpInData, Int32 _dwInDataSize);

        /// <summary>
        /// Returns the unmanaged size of the boxed struct, for example 216 for SET_2_DATA.
        /// </summary>
        public static int getSizeof(object structObj)
        {
            return Marshal.SizeOf(structObj);
        }
        #region struct2bytes
        /// <summary>
        /// Copies a struct's unmanaged form into a new byte array through a temporary HGlobal
        /// block, which the finally always frees. Any marshalling exception makes it return null,
        /// so callers must check before sending.
        /// </summary>
        public static byte[] StructToBytes(object structObj)
        {
            //get struct size
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];

            //alloc mem
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            try
            {
                //struct to intptr
                Marshal.StructureToPtr(structObj, structPtr, true);
                //copy to bytes
                Marshal.Copy(structPtr, bytes, 0, size);
                return bytes;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                //release memory
                Marshal.FreeHGlobal(structPtr);
            }
        }
        #endregion

        #region struct to intptr
        /// <summary>
        /// Marshals the struct into a new HGlobal block and hands ownership of that block to the
        /// caller.
        /// </summary>
        public static IntPtr StructToIntPtr(object structObj)
        {

            //alloc mem
            IntPtr structPtr = Marshal.AllocHGlobal(Marshal.SizeOf(structObj));
            try
            {
                //struct to intptr, the caller releases it with Marshal.FreeHGlobal
                Marshal.StructureToPtr(structObj, structPtr, false);
                return structPtr;
            }
            catch (Exception)
            {
                //release memory
                Marshal.FreeHGlobal(structPtr);
                // On failure the block is already freed, so callers must test for IntPtr.Zero and
                // must not free it again.
                return IntPtr.Zero;
            }
        }
        #endregion

        #region getLow4
        /// <summary>
        /// Low nibble of a byte: 0xB7 gives 7.
        /// </summary>
        public static int GetLow4(byte data)
        {
            return data & 0x0f;
        }
        #endregion

        #region getHeight4
        /// <summary>
        /// High nibble of a byte: 0xB7 gives 0xB, which is 11.
        /// </summary>
        public static int getHeight4(byte data)
        {
            return (data & 0xf0) >> 4;
        }
        #endregion

        #region bytes2object
        /// <summary>
        /// Reads the first Marshal.SizeOf(type) bytes into a new struct of that type, and ignores
        /// any extra bytes. Example: a 216-byte buffer with SET_2_DATA yields one struct; a
        /// 215-byte buffer is too short and returns null.
        /// </summary>
        public static object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (size > bytes.Length)
            {
                return null;
            }
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, structPtr, size);
            object obj = Marshal.PtrToStructure(structPtr, type);
            Marshal.FreeHGlobal(structPtr);
            return obj;
        }
        #endregion

        /// <summary>
        /// 3 bytes: a 1-byte GamingMode followed by two level bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct POC_KEYBOARD_CUSTOM_DATA
        {
            public GamingMode gamingMode;
            public byte cbMagneticAxisHeightMaxLevel;
            public byte cbxMagneticAxisHeightLevel;

        }
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GamingMode
        {
            public byte cbhotState;
        }
        /// <summary>
        /// 3 bytes, in red, green, blue order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LED_COLOR
        {
            public byte cbRed;
            public byte cbGreen;
            public byte cbBlue;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LED_COLOR_Array
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public LED_COLOR[]  ColorPalette;
        }

        /// <summary>
        /// 5 bytes: palette index, LED region index and one 3-byte color.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct POC_KEYBOARD_LIGTH_COLOR_PALETTE_DATA
        {
            public byte cbColorPaletteIndex;
            public byte cbLedRegionIndex;
            public LED_COLOR ColorData;
        }
        /// <summary>
        /// 5 bytes in the same order as the first five bytes of Lights.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct POC_KEYBOARD_LIGTH_EFFECT_DATA
        {
            public byte cbLightEffect_Bright;
            public byte cbCurrentColorPaletteIndex;
            public byte cbRainbow_Breath_Speed;
            public byte cbReserve_ShockWave_Speed;
            public byte cbSolidColorIndex;
        }
        /// <summary>
        /// 3 bytes: an index byte followed by one 2-byte key function.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SET_1_DATA
        {
            public byte cbIndex;
            public BUTTON_FUNCTION_DATA BUTTON_FUNCTION;
        }
        /// <summary>
        /// 216 bytes: an index byte followed by one 215-byte parameter item.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SET_2_DATA
        {
            public byte cbIndex;
            public FUNCTION_PARAM_ITEM Data;
        }
        /// <summary>
        /// A fixed array of 64 Char elements; the StructLayout gives no CharSet, so its byte size
        /// follows the default marshalling of char.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct POC_ProfileName
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public Char[] szDeviceName;
        }

        /// <summary>
        /// 1 byte holding a profile index.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct POC_ProfileIndex
        {
            public byte ProfileIndex;
        }
    }

    /// <summary>
    /// A macro item for binding. Name and ID raise PropertyChanged, while MacroID and MacroItemList
    /// are plain fields, so replacing them is not reported to bindings.
    /// </summary>
    public class Macro : INotifyPropertyChanged
    {
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        public string MacroID;
        private int iD;

        public int ID
        {
            get { return iD; }
            set { iD = value; OnPropertyChanged("ID"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Changes inside this collection are reported by ObservableCollection itself, but
        /// assigning a new collection to the field is not reported.
        /// </summary>
        public ObservableCollection<MacroUIItem> MacroItemList;
        /// <summary>
        /// One step of a macro as shown in the list. Setting ItemAction also sets the row's width,
        /// the visibility of the edit and delete buttons and the icon.
        /// </summary>
        public class MacroUIItem : INotifyPropertyChanged
        {
            public byte KeyCode;
            private int iD;
            private string itemType;
            private string itemTxt;
            private string itemAction;
            private int delay;
            private string imagePath;
            private Visibility edit;
            private Visibility del;

            private int labelWidth;

            public int LabelWidth
            {
                get { return labelWidth; }
                set { labelWidth = value; OnPropertyChanged("LabelWidth"); }
            }


            public int ID
            {
                get { return iD; }
                set { iD = value; OnPropertyChanged("ID"); }
            }

            public Visibility Edit
            {
                get { return edit; }
                set { edit = value; OnPropertyChanged("Edit"); }
            }
            public Visibility Del
            {
                get { return del; }
                set { del = value; OnPropertyChanged("Del"); }
            }
            public string ImagePath
            {
                get { return imagePath; }
                set { imagePath = value; OnPropertyChanged("ImagePath"); }
            }
            public string ItemType
            {
                get { return itemType; }
                set { itemType = value; OnPropertyChanged("ItemType"); }
            }
            public string ItemTxt
            {
                get { return itemTxt; }
                set { itemTxt = value; OnPropertyChanged("ItemTxt"); }
            }
            public string ItemAction
            {
                get { return itemAction; }
                set
                {
                    itemAction = value;

                    // Case-sensitive match. KeyDown and KeyUp show Del and hide Edit, while Delay
                    // shows Edit and hides Del; each property raises its own notification before
                    // ItemAction's.
                    switch (value)
                    {
                        case "KeyDown":
                            LabelWidth = 40;
                            Edit = Visibility.Collapsed;
                            Del = Visibility.Visible;
                            ImagePath = "/DeviceUI;component/Resources/Images/DeviceUI/icon_011_pre.png";
                            break;
                        case "KeyUp":
                            LabelWidth = 40;
                            Edit = Visibility.Collapsed;
                            Del = Visibility.Visible;
                            ImagePath = "/DeviceUI;component/Resources/Images/DeviceUI/icon_012_pre.png";
                            break;
                        case "Delay":
                            LabelWidth = 40;
                            Edit = Visibility.Visible;
                            Del = Visibility.Collapsed;
                            ImagePath = "/DeviceUI;component/Resources/Images/DeviceUI/icon_009_pre.png";
                            break;
                        // Any other action leaves LabelWidth, Edit, Del and ImagePath as they
                        // were.
                        default:
                            break;
                    }
                    OnPropertyChanged("ItemAction");
                }
            }
            public int Delay
            {
                get { return delay; }
                set { delay = value; OnPropertyChanged("Delay"); }
            }
            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }



    /// <summary>
    /// A bindable row for profile-name editing; every property setter raises PropertyChanged with
    /// its own name, even when the value does not change.
    /// </summary>
    public class ProfileNameEditClass : INotifyPropertyChanged
    {
        private string cbIndex;
        public string CbIndex
        {
            get { return cbIndex; }
            set
            {
                cbIndex = value;
                OnPropertyChanged("CbIndex");
            }
        }
        private string szDeviceName;
        public string SzDeviceName
        {
            get { return szDeviceName; }
            set
            {
                szDeviceName = value;
                OnPropertyChanged("SzDeviceName");
            }
        }
        private bool check;
        public bool Check
        {
            get { return check; }
            set
            {
                check = value;
                OnPropertyChanged("Check");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// A bindable profile entry. Index, Name and the four visibility properties raise
    /// PropertyChanged when set.
    /// </summary>
    public class ProfileName : INotifyPropertyChanged
    {
        private int index;
        public int Index
        {
            get { return index; }
            set
            {
                index = value;
                OnPropertyChanged("Index");
            }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// A plain field, so changes are not reported to bindings; EditProfileName uses it as the
        /// lookup and duplicate-check key and sets it together with Name.
        /// </summary>
        public string ConventName;
        private Visibility edit;
        public Visibility Edit
        {
            get { return edit; }
            set
            {
                edit = value;
                OnPropertyChanged("Edit");
            }
        }
        private Visibility delete;
        public Visibility Delete
        {
            get { return delete; }
            set
            {
                delete = value;
                OnPropertyChanged("Delete");
            }
        }
        private Visibility showTxt;
        public Visibility ShowTxt
        {
            get { return showTxt; }
            set
            {
                showTxt = value;
                OnPropertyChanged("ShowTxt");
            }
        }
        private Visibility add;
        public Visibility Add
        {
            get { return add; }
            set
            {
                add = value;
                OnPropertyChanged("Add");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
