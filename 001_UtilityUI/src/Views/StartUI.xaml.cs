/*
 * 启动界面：主窗口加载期间显示的无边框小窗口，只显示产品名称。
 * 主窗口在构造函数中创建并显示它，加载完成后关闭它。
 */
using System.Windows;

namespace UtilityUI.Views
{
    /// <summary>
    /// StartUI.xaml 的交互逻辑
    /// </summary>
    public partial class StartUI : Window
    {
        //主窗口
        public MainWindow g_wpfMainWindow;

        public StartUI()
        {
            InitializeComponent();
        }
    }
}
