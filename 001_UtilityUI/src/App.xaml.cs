/*
 * At startup, sets up the MacroUI language strings once for the process before the main window is
 * created, so windows built afterwards can look up translated text.
 */
using MacroUI;
using System.Windows;

namespace UtilityUI
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //语言初始化（整个进程只执行一次）
            Internationalization.Instance.Initialize();
            //显示主窗口
            new MainWindow().Show();
        }
    }
}
