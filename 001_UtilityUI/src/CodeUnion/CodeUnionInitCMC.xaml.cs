/*
 * 代码联合初始视图（未登录）：输入手机号后打开登录窗口，或打开注册窗口。
 * 主窗口以字段初始化创建此视图，不设置主窗口引用，所以点击时通过 Window.GetWindow 取得主窗口。
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UNI.AppCommon5;
using UtilityUI.Common;

namespace UtilityUI.CodeUnion
{
    /// <summary>
    /// CodeUnionInitCMC.xaml 的交互逻辑
    /// </summary>
    public partial class CodeUnionInitCMC : UserControl
    {
        public CodeUnionInitCMC()
        {
            InitializeComponent();
        }

        #region 控件事件
        /// <summary>
        /// Passes the typed number, trimmed, to JudgeLoginInfo. While the box still shows its
        /// prompt, ReplacePrompt turns it into an empty string, so the prompt text itself never
        /// goes to the login window.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //打开登录窗口（显示提示文字时手机号为空）
                GetMainWindow().JudgeLoginInfo(UserInfoProcess.ReplacePrompt(txtPhoneNumber, "请输入手机号"));
            }
            catch (Exception ex)
            {
                // Any exception here stays silent unless the appSettings key TestSwitchFlag is
                // exactly "True"; a missing key reads as null and also keeps it hidden.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //打开注册窗口
                GetMainWindow().JudgeRegistInfo();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Marks the input as handled, so the box ignores it, whenever the typed text has any
        /// character outside 0-9. For example "5" gets through, while "a" or "-" is dropped. The
        /// prompt text is set from code rather than typed, so this filter does not block it.
        /// </summary>
        private void txtPhoneNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //只允许输入数字
            e.Handled = new Regex(@"[^0-9]+").IsMatch(e.Text);
        }
        /// <summary>
        /// Clears the box only when it holds exactly the prompt, so a number the user already typed
        /// stays on focus.
        /// </summary>
        private void txtPhoneNumber_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(txtPhoneNumber, "请输入手机号", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// A box left blank or holding only spaces gets the prompt back when focus leaves.
        /// </summary>
        private void txtPhoneNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(txtPhoneNumber, "请输入手机号", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        #endregion 控件事件

        #region 私有方法
        //获取主窗口
        private MainWindow GetMainWindow()
        {
            // Prefers the window that hosts this control and falls back to the application's main
            // window. If neither is a MainWindow, the result is null, and the caller's next call
            // throws into its own catch.
            return (Window.GetWindow(this) as MainWindow) ?? (Application.Current.MainWindow as MainWindow);
        }
        #endregion 私有方法
    }
}
