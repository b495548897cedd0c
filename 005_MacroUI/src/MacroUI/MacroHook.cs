/*
 * Installs and removes process-wide low-level keyboard and mouse hooks through user32, and exposes
 * a few keystroke and window-message calls. A caller passes its callback to InsertKBHook or
 * InsertMouseHook, keeps this instance alive while input is being captured, and calls the matching
 * UnInsert method afterwards. Hook handles are stored per instance, so a second install on the
 * same instance does nothing.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace MacroUI
{
    // 安装，移除钩子
    public class MacroHook
    {
        #region 取得KEY


        /// <summary>
        /// 合成一次击键。
        /// </summary>
        /// <param name="bVk">虚拟键值</param>
        /// <param name="bScan">0</param>
        /// <param name="dwFlags">0:按下 ，2:释放</param>
        /// <param name="dwExtraInfo">0</param>
        [DllImport("user32", EntryPoint = "keybd_event")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        #endregion 取得KEY

        public KeyMSG mKeyMsg;//当键盘反应的时候，使用这个结构体包含所有相关信息
        public MouseMSG mMouseMsg;

        public static int CS_DropSHADOW = 131072;
        public static int _radius = 5;


        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class MouseMSG
        {
            public POINT pt;//相对桌面位置
            public int hwnd;//消息被送到的目标窗口的句柄
            public int wHitTestCode;
            public int dwExtraInfo;//与消息关联的额外信息
        }

        public struct KeyMSG
        {
            /// <summary>
            /// Five 32-bit fields in the same order as the Win32 low-level keyboard hook data
            /// (KBDLLHOOKSTRUCT).
            /// </summary>
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;//消息被创建的时间
            public int dwExtraInfo;//与消息关联的额外信息
        }

        /// <summary>
        /// 函数指针，指向钩子函数；钩子函数也是在不同WH_*类型下类型定义的
        /// </summary>
        /// <returns></returns>
        public delegate int HookProc(int nCode, int wParam, IntPtr lParam);

        /// <summary>
        /// 键盘低级钩子常量
        /// </summary>
        public const int WH_KEYBOARD_LL = 13;
        /// <summary>
        /// 键盘高级钩子函数
        /// </summary>
        public const int WH_KEYBOARD = 2;
        /// <summary>
        /// 鼠标高级钩子常量
        /// </summary>
        public const int WH_MOUSE = 7;

        /// <summary>
        /// 鼠标低级钩子函数常量
        /// </summary>
        public const int WH_MOUSE_LL = 14;


        //定义实现钩子子函数的变量
        private HookProc KeyboardHookProcedure;
        /// <summary>
        /// Kept in fields because SetWindowsHookEx receives only a function pointer; without a
        /// managed reference the delegate could be garbage-collected while Windows still calls it.
        /// </summary>
        private HookProc MouseHookProcedure;

        /// <summary>
        /// IntPtr.Zero means no hook is installed; the Insert and UnInsert methods rely on this.
        /// </summary>
        private IntPtr pKeyboardHook = IntPtr.Zero;//当前键盘钩子的句柄
        private IntPtr pMouseHook = IntPtr.Zero;//当前鼠标钩子的句柄

        /// <summary>
        /// user32.dll ==> SetWindowsHookEx主要是在某种条件下调用指定的钩子过程
        /// </summary>
        /// <param name="idHook">Type of hook procedure to beinstalled,意即钩子类型</param>
        /// <param name="lpfn">Pointer to the hook procedure,意即实现钩子子功能的实例(Procedure)，最简单的说是一方法</param>
        /// <param name="pInstance">Handle to the module containing the hook procedure pointed!调用钩子方法的句柄</param>
        /// <param name="threadId">Specifies the identifier of the thread with which the hook procedure is to be associated!与钩子联系在一起的线程的标识符</param>
        /// <returns></returns>
        [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr pInstance, int threadId);

        [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(IntPtr pHookHandle);

        /// <summary>
        /// 取得模块句柄的函数
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetModuleHandle(string name);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetCurrentThreadId();

        #region Function

        /// <summary>
        /// The handle is reset even when UnhookWindowsHookEx fails, so the return value is the only
        /// sign of failure, and a second call returns true.
        /// </summary>
        public bool UnInsertKBHook()
        {
            bool fR = true;
            if (pKeyboardHook != IntPtr.Zero)
            {
                fR = UnhookWindowsHookEx(pKeyboardHook) && fR;
                pKeyboardHook = IntPtr.Zero;
            }
            return fR;
        }
        public bool UnInsertMouseHook()
        {
            bool fR = true;
            if (pMouseHook != IntPtr.Zero)
            {
                fR = UnhookWindowsHookEx(pMouseHook) && fR;
                pMouseHook = IntPtr.Zero;
            }
            return fR;
        }
        public bool InsertKBHook(HookProc KeyboardHookProc)
        {
            if (pKeyboardHook == IntPtr.Zero)
            {
                KeyboardHookProcedure = KeyboardHookProc;//钩子的子函数的引用
                // threadId 0 makes the hook global. Low-level hook callbacks run on the installing
                // thread, so that thread needs a message loop.
                pKeyboardHook = SetWindowsHookEx(WH_KEYBOARD_LL, KeyboardHookProcedure,
                                                GetModuleHandle(Assembly.GetExecutingAssembly().GetModules()[0].Name), 0);
                // If the handle from the assembly's module name fails, the process main module's
                // name is tried next.
                if (pKeyboardHook == IntPtr.Zero)
                {
                    pKeyboardHook = SetWindowsHookEx(WH_KEYBOARD_LL, KeyboardHookProcedure,
                                               GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
                }
                if (pKeyboardHook == IntPtr.Zero)//钩子安装失败
                {
                    UnInsertKBHook();//失败时必须让钩子卸载，否则会造成不必要的麻烦
                    return false;
                }
            }
            // Also returns true when a hook was already installed; the new callback is then
            // ignored and the first one stays active.
            return true;
        }

        public bool InsertMouseHook(HookProc MouseHookProc)
        {
            if (pMouseHook == IntPtr.Zero)
            {
                MouseHookProcedure = MouseHookProc;//钩子的子函数的引用
                // Same two-step module lookup as the keyboard hook, but with WH_MOUSE_LL.
                pMouseHook = SetWindowsHookEx(WH_MOUSE_LL, MouseHookProcedure,
                                                GetModuleHandle(Assembly.GetExecutingAssembly().GetModules()[0].Name), 0);
                if (pMouseHook == IntPtr.Zero)
                {
                    pMouseHook = SetWindowsHookEx(WH_MOUSE_LL, MouseHookProcedure,
                                               GetModuleHandle(Process.GetCurrentProcess().MainModule.ModuleName), 0);
                }
                if (pMouseHook == IntPtr.Zero)
                {
                    UnInsertMouseHook();
                    return false;
                }
            }
            return true;
        }
        #endregion Function


        #region PostMessage

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Waits until the target window has processed the message and returns its result.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        //1. 将消息放入消息队列，然后直接返回，不像SendMessage那样等到消息处理后才返回。
        //2. 只能发送给指定的窗口，不能用于发送广播什么的。
        //3. 只能发送基本的消息，要发送WM_COPYDATA等复杂消息必须使用SendMessage。
        [DllImport(("user32.dll"), EntryPoint = "PostMessage", SetLastError = true)]
        public static extern IntPtr PostMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        #endregion
    }
}
