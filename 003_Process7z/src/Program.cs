/*
 * Starts the WinForms process with visual styles enabled and runs the extraction form's message
 * loop; the process ends when that form closes.
 */
using System;
using System.Windows.Forms;

namespace Process7z
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点：运行解压窗体，窗体载入后解压并自行关闭。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain_Process7z());
        }
    }
}
