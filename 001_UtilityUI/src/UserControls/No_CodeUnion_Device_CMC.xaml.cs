/*
 * 无设备视图：没有连接设备且不显示代码联合（账号）区域时，主窗口右侧显示的提示。
 */
using System.Windows.Controls;

namespace UtilityUI.UserControls
{
    /// <summary>
    /// No_CodeUnion_Device_CMC.xaml 的交互逻辑
    /// </summary>
    public partial class No_CodeUnion_Device_CMC : UserControl
    {
        public No_CodeUnion_Device_CMC()
        {
            InitializeComponent();
            // The text comes from the MacroUI string table, so Internationalization must already
            // be initialized, as App does at startup, before this control is constructed.
            txbNoDevice.Text = MacroUI.Internationalization.FindString("Utility.Main.NoneDevice");
        }
    }
}
