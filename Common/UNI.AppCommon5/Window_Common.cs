/*
 * 窗口动作接口：WinForm 窗体与 WPF 窗口的初始化、退出约定。
 */
namespace UNI.AppCommon5
{
    /// <summary>
    /// WinForm 窗体动作接口
    /// </summary>
    public interface IFA_WinForm_Common
    {
        void Init();
        void Exit();
        bool Check_DataProcess();
    }

    /// <summary>
    /// WPF 窗口动作接口
    /// </summary>
    public interface IWpfWindowAction
    {
        void Init();
        void Exit();
    }
}
