/*
 * 宏编辑窗口：主窗口的宏按钮以模态方式打开，内容是 005 的 MacroUI 宏编辑控件。
 * 此类放在主程序中，不能放进 MacroUI 程序集（会与 004 的 DeviceUI.SDK.Macro 重名）。
 */
using System;
using System.ComponentModel;
using System.Windows;
using UNI.AppCommon5;

namespace UtilityUI
{
    /// <summary>
    /// Macro.xaml 的交互逻辑
    /// </summary>
    public partial class Macro : Window
    {
        public Macro()
        {
            InitializeComponent();
            // The window title and the in-window title block share one localized string, looked up
            // once at construction. This depends on App having initialized Internationalization
            // before this window is created.
            Title = txbTitle.Text = MacroUI.Internationalization.FindString("Utility.Main.MacroEdit");
        }

        #region 控件事件
        /// <summary>
        /// Closing runs for the close button and for every other way the window closes, so Stop
        /// always runs. e.Cancel is never set, so a failing Stop does not keep the window open.
        /// </summary>
        private void macroWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                //停止录制（卸载键盘钩子，正在录制时保存录制内容）
                cmcMacroUI.Stop();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //退出宏编辑窗口
                this.Close();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        #endregion 控件事件
    }
}
