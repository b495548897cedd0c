/*
 * WM_COPYDATA 消息所带的数据结构（Win32 布局），宿主窗口与设备插件之间传递设备信息用。
 */
using System;
using System.Runtime.InteropServices;

namespace UNI.AppCommon5
{
    /// <summary>
    /// Sequential layout keeps this field order, so the struct matches the Win32 COPYDATASTRUCT
    /// when marshaled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }
}
