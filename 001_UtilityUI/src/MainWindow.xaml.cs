/*
 * Hosts the main window that lists connected devices, each shown through a device UI loaded from
 * that device's own assembly, next to a login and product area. At load it hooks the window
 * procedure, asks a daemon window to report devices, and closes the splash window after a
 * configured delay. Each device report arrives as WM_COPYDATA and becomes a string through
 * DeviceInfoProcess.GetDeviceConfigInfo. The Refresh_devices event hands that string to MainMode,
 * and MainMode's Devices_msg event returns a JObject that adds or removes an entry in DeviceList.
 * Selecting an entry loads or reuses that device's UI control from m_dicDeviceUI and shows it in
 * ctrlContent. Later copy-data messages are forwarded to the control held in
 * m_lstBeforeShowDeviceUI or m_lstCurrentShowDeviceUI.
 */
using DeviceUILibrary;
using MacroUI;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml.Linq;
using UNI.AppCommon5;
using UtilityUI.Class;
using MessageBox = System.Windows.MessageBox;

namespace UtilityUI
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// The IDeviceAction most recently created by Sub_DynLoadDeviceUI. After the macro dialog
        /// closes it is told to show with "InitMacro", so it stays null until some device UI has
        /// been loaded.
        /// </summary>
        private IDeviceAction nifaDeviceAction;

        /// <summary>
        /// GetVersion sets this during load and AddDeviceData clears it. Only the first device
        /// added afterwards is selected at index 0; every later one selects the last entry.
        /// </summary>
        private bool m_bFirstLoadFlag = false;

        /// <summary>
        /// The last COPYDATASTRUCT read from lParam in MainWindowProc. Its dwData picks the branch
        /// and is also passed to GetDeviceConfigInfo, so in test mode, where no struct is read, the
        /// value from an earlier message is used.
        /// </summary>
        private COPYDATASTRUCT m_stuCopyData;
        //-------------------------------------------测试开关↓--------------------------------------------
        /// <summary>
        /// 测试开关初始计数
        /// </summary>
        int m_iTestFlag = 0;
        //-------------------------------------------测试开关↓--------------------------------------------
        //-------------------------------------------代码联合↓--------------------------------------------
        private const string c_strProgramDataInfinityPath = @"\ProgramData\Public Game\GamingUtility";
        /// <summary> 产品详情视图 </summary>
        UtilityUI.CodeUnion.OwnProductDetailCMC m_cmcOwnProductDetail = null;
        /// <summary> 启动的UI视图 </summary>
        private UtilityUI.Views.StartUI m_startUI = null;
        /// <summary> 登录的UI视图 </summary>
        private UtilityUI.Views.LoginWindow m_windowLogin = null;
        //-------------------------------------------代码联合↑--------------------------------------------
        //-------------------------------------------多线程（timer）类↓--------------------------------------------
        /// <summary>
        /// 定时器类
        /// </summary>
        private static System.Timers.Timer ms_btDeviceTimer;

        public UtilityUI.Class.CheckVersion chkv = new UtilityUI.Class.CheckVersion();
        //-------------------------------------------多线程（timer）类↑--------------------------------------------
        /// <summary>
        /// 固件的DeviceID
        /// </summary>
        public string mDeviceID;
        /// <summary>
        /// 是否插入接口
        /// </summary>
        public int mDEVICE_ARRIVAL;

        private Window ms;
        //---------------------------代码联合直连信息↓---------------------------
        private string m_strInstallNum = "V0.2.6.37_20230602_Publish";
        private string m_strPrivate = string.Empty;
        private string m_strDeviceUI_Path = string.Empty;
        private string m_strClassName = string.Empty;
        /// <summary>
        /// Cache of created device UI controls keyed by DEVICE_ID. Sub_DynLoadDeviceUI fills it,
        /// DeleteDeviceList removes entries, and every value gets OnExit when the window closes.
        /// </summary>
        private Dictionary<string, UserControl> m_dicDeviceUI = new Dictionary<string, UserControl>();
        /// <summary>
        /// Holds the same device IDs as the m_dicDeviceUI keys and is passed to GetDeviceConfigInfo
        /// with each device report.
        /// </summary>
        private List<string> m_lstDeviceID_Key = new List<string>();
        /// <summary>
        /// Holds at most one control, since it is cleared before every add: the device UI most
        /// recently selected or created. Copy-data messages whose dwData is neither 0, 1 nor 2 go
        /// to it, and the code-union views never clear it.
        /// </summary>
        private List<UserControl> m_lstCurrentShowDeviceUI = new List<UserControl>();
        /// <summary>
        /// Holds at most one control: the device UI currently in ctrlContent. Switching views calls
        /// OnShow(false) on it first, and the code-union views empty it. Copy-data with dwData 2
        /// only reaches a device UI that is on screen.
        /// </summary>
        private List<UserControl> m_lstBeforeShowDeviceUI = new List<UserControl>();
        //---------------------------代码联合直连信息↑---------------------------
        private string m_strTestFlag = string.Empty;
        #region UI视图
        /// <summary>
        /// 无代码联合下拉表的视图
        /// </summary>
        private UtilityUI.UserControls.No_CodeUnion_Device_CMC m_cmcNo_CodeUnion_Device = new UtilityUI.UserControls.No_CodeUnion_Device_CMC();

        /// <summary>
        /// 代码联合初始视图
        /// </summary>
        private UtilityUI.CodeUnion.CodeUnionInitCMC m_cmcCodeUnionInit = new UtilityUI.CodeUnion.CodeUnionInitCMC();
        /// <summary>
        /// 代码联合登录视图
        /// </summary>
        private UtilityUI.CodeUnion.CodeUnionLoginCMC m_cmcCodeUnionLogin = new UtilityUI.CodeUnion.CodeUnionLoginCMC();
        #endregion UI视图
        /// <summary>
        /// 当前绝对路径
        /// </summary>
        private string m_strStartPath = string.Empty;
        /// <summary>
        /// 设备界面工具类
        /// </summary>
        DeviceUIFactory m_clsDeviceUIFactory = new DeviceUIFactory();
        /// <summary>
        /// 系统启动检查版本
        /// </summary>
        public BootCheckVersion bootCheckVersion = new BootCheckVersion();
        /// <summary>
        /// 设备穿越消息类型
        /// </summary>
        public int DBT_CUSTOMEVENT = 0x8006;
        /// <summary>
        /// 绑定自定义字体
        /// </summary>
        public FontFamily fontFamily = new FontFamily("Microsoft YaHei UI");

        /// <summary>
        /// 代码联合测试文件目录
        /// </summary>
        public static string gs_strIniDir = System.Environment.GetEnvironmentVariable("systemdrive") + @"\ProgramData\Public Game\GamingUtility\INI";

        /// <summary>
        /// 代码联合测试文件路径
        /// </summary>
        public static string gs_strIniPath = System.Environment.GetEnvironmentVariable("systemdrive") + @"\ProgramData\Public Game\GamingUtility\INI\TestDongle.ini";
        //-------------------------------------------事件↓------------------------------------------
        public delegate void MSG_FOR_InfinityCentral(string str);
        /// <summary>
        /// Raised from MainWindowProc with the processed device string. The constructor subscribes
        /// MainWindow_Refresh_devices, so the event is never null when raised.
        /// </summary>
        public event MSG_FOR_InfinityCentral Refresh_devices = null;
        /// <summary>
        /// The collection behind the device list box. The constructor sets DataContext to this
        /// window so bindings can reach it. Entries are added on the UI dispatcher and removed by
        /// DeleteDeviceList.
        /// </summary>
        public ObservableCollection<DeviceCLS> DeviceList { get; set; }
        //-------------------------------------------事件↑------------------------------------------
        //-------------------------------------------#region 创建构造函数、属性以及各种方法↓--------------------------------------------
        #region 创建构造函数、属性以及各种方法
        /// <summary>
        /// 构造函数区域
        /// </summary>
        public MainWindow()
        {
            // The localized texts below can only be assigned after InitializeComponent has created
            // the named controls.
            InitializeComponent();
            tbl_tilp.Text = Internationalization.FindString("Utility.Main.Connected");
            txbNoDevice.Text = Internationalization.FindString("Utility.Main.NoneDevice");
            btnMacro.ToolTip = Internationalization.FindString("Utility.Main.MacroEdit");
            btnMin.ToolTip = Internationalization.FindString("Utility.Main.Minimize");
            btnClose.ToolTip = Internationalization.FindString("Utility.Main.Close");
            #region 显示启动界面
            // The splash window is shown before the main window loads. mainWindow_Loaded closes it
            // in its finally block, so it closes even when startup steps throw.
            m_startUI = new UtilityUI.Views.StartUI();
            m_startUI.g_wpfMainWindow = this;
            m_startUI.Show();
            #endregion
            #region 主窗口主要配置信息
            // Binding to the window itself exposes DeviceList and the other public members to the
            // XAML.
            this.DataContext = this;
            //初始化设备列表Info
            DeviceList = new ObservableCollection<DeviceCLS>();
            //更新设备列表
            this.Refresh_devices += MainWindow_Refresh_devices;

            // The JObject that MainMode delivers on Devices_msg is routed to
            // ProcessDeviceListInfo. The DEVICE_ENABLE and DEVICE_ID arguments are not used here.
            MainMode.Devices_msg += MainMode_Devices_msg;
            //窗口大小改变事件
            this.StateChanged += (s, e) =>
            {
                // Hiding the main grid while minimized keeps it from being drawn, and it comes
                // back on any other state.
                if (this.WindowState == System.Windows.WindowState.Minimized)
                {
                    gridMain.Visibility = Visibility.Hidden;
                }
                else
                {
                    gridMain.Visibility = Visibility.Visible;
                }
                // Only one of the maximize and restore buttons is visible at a time, matching the
                // current state.
                if (this.WindowState == System.Windows.WindowState.Maximized)
                {
                    btnRestore.Visibility = Visibility.Visible;
                    btnMax.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnRestore.Visibility = Visibility.Collapsed;
                    btnMax.Visibility = Visibility.Visible;
                }
            };
            #endregion
            #region 窗口菜单处理
            // Each child of spBtn is cast to Button and gets one handler that branches on its Tag.
            // A child of another type would make the cast throw while the window is being built.
            foreach (var item in spBtn.Children)
            {
                ((Button)item).Click += (s, e) =>
                {
                    // btnUpdateDriver sits in the same panel but has its own click handler, so the
                    // shared handler ignores it.
                    if ((s as Button).Name == "btnUpdateDriver")
                    {
                        return;
                    }
                    // Tags "0" to "4" stand for minimize, maximize, restore, close and macro
                    // editor. Any other tag does nothing.
                    switch ((s as Button).Tag.ToString())
                    {
                        case "0":
                            this.WindowState = System.Windows.WindowState.Minimized;
                            break;
                        case "1":
                            this.WindowState = System.Windows.WindowState.Maximized;
                            break;
                        case "2":
                            this.WindowState = System.Windows.WindowState.Normal;
                            break;
                        case "3":
                            this.Close();
                            break;
                        case "4":
                            // The macro editor is modal and owned by this window. Once it closes,
                            // the last loaded device UI is told to reload its macros.
                            Macro macroWin = new Macro();
                            macroWin.Owner = this;
                            macroWin.ShowDialog();
                            if (nifaDeviceAction != null)
                            {
                                nifaDeviceAction.OnShow(true, "InitMacro");
                            }
                            break;
                    }
                };
            }
            #endregion
        }

        /// <summary>
        /// 初始化设备列表
        /// </summary>
        public void InitControl()
        {
            // Any value other than the exact text "True", including a missing key, hides the
            // button.
            string updateProgram = Config_Common.Get_KeyValue("UpdateProgram");

            if (updateProgram == "True")
            {
                btnUpdateDriver.Visibility = Visibility.Visible;
            }
            else
            {
                btnUpdateDriver.Visibility = Visibility.Collapsed;
            }
            // The macro button follows the same rule: it appears only when Macro_Flag is exactly
            // "True".
            if (Config_Common.Get_KeyValue("Macro_Flag") == "True")
            {
                btnMacro.Visibility = Visibility.Visible;
            }
            else
            {
                btnMacro.Visibility = Visibility.Collapsed;
            }
        }

        #region 视图加载事件
        /// <summary>
        /// 主窗口加载事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region 等待后台进程启动
                // The hook must be installed before GetDeviceEnum posts its request, so the
                // daemon's WM_COPYDATA replies reach MainWindowProc.
                InitControl();
                WindowProc();
                // Starts the helper process before devices are enumerated. An exception here skips
                // the device request, version text and update check, and goes straight to finally.
                StartDeElevatedLaunch();
                #endregion

                #region 获取连接设备信息
                // Only posts the request; device data arrives later through the hooked window
                // procedure.
                GetDeviceEnum();
                #endregion
                #region 获取产品软件版本以及Logo
                GetVersion();
                #endregion
                #region 启动检查更新
                // Runs the update check only when UpdateProgram is "True" in the configuration.
                UpdateProgram();
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are shown only when TestSwitchFlag is on; otherwise startup continues
                // silently into finally.
                PrintError(ex);
            }
            finally
            {
                // Init sets m_strStartPath, which the WM_COPYDATA path passes to
                // GetDeviceConfigInfo, and shows the empty-list state if no device is known yet.
                Init();
                // Blocks the UI thread for CloseStartUI_Delay seconds, so a value of 3 keeps the
                // splash up for 3 seconds. A missing key converts to 0 and gives no delay.
                Thread.Sleep((Convert.ToInt32(Config_Common.Get_KeyValue("CloseStartUI_Delay")) * 1000));
                // The splash window is closed only after the delay, whether or not startup threw.
                m_startUI.Close();
            }
        }

        /// <summary>
        /// 程序消息循环处理
        /// </summary>
        private void WindowProc()
        {
            // The handle exists by the time Loaded fires, so the HwndSource lookup finds this
            // window.
            IntPtr handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            System.Windows.Interop.HwndSource.FromHwnd(handle).AddHook(new System.Windows.Interop.HwndSourceHook(MainWindowProc));
        }

        private void GetVersion()
        {
            // Arms the first-device selection rule used by AddDeviceData.
            m_bFirstLoadFlag = true;

            Assembly assembly = Assembly.GetExecutingAssembly();
            var strVersion = assembly.GetName();
            // The displayed version is the text before the first underscore of m_strInstallNum; a
            // value "A_B_C" shows "A". The assembly name fetched above is not used.
            btnVersion.Content = m_strInstallNum.Split('_')[0];


        }

        /// <summary>
        /// 更新系统
        /// </summary>
        public void UpdateProgram()
        {
            // Runs from startup and from the menu's check-update item, and does nothing unless
            // UpdateProgram is "True".
            if (Config_Common.Get_KeyValue("UpdateProgram") == "True")
            {
                string strMinVer = "";
                // Removing the handler before adding it keeps exactly one subscription when this
                // method runs again from the menu.
                bootCheckVersion.Update_Event -= Chkv_Update_Event;
                bootCheckVersion.Update_Event += new BootCheckVersion.UpdateEvent(Chkv_Update_Event);
                // strMinVer is filled by reference but not used afterwards.
                GloObject.UpdateInfo = bootCheckVersion.GetUpdateInfo(ref strMinVer);
                // A missing No_check_version entry defaults to 0, which turns the check on below.
                if (!GloObject.UpdateInfo.ContainsKey("No_check_version"))
                {
                    GloObject.UpdateInfo["No_check_version"] = 0;
                }

                if (GloObject.UpdateInfo != null)
                {
                    // version.txt next to the executable is read as a list: item 0 holds the
                    // current version and item 1 the update URL. Fewer than two items make the
                    // indexing throw.
                    string CurVersionFile = System.Windows.Forms.Application.StartupPath + "\\version.txt";
                    List<string> list = bootCheckVersion.ReadVersion(CurVersionFile);
                    // The static becomes true when the stored value is 0 and false for anything
                    // else; a stored 1 skips the check.
                    BootCheckVersion.No_check_version = (Convert.ToInt16(GloObject.UpdateInfo["No_check_version"]) == 0) ? true : false;
                    BootCheckVersion.Cur_Version = bootCheckVersion.GetVersion(list[0]);
                    // The settings object is built here, but only its URL is read afterwards.
                    UpdateSetting updateSetting = new UpdateSetting()
                    {
                        Cur_FullVersion = bootCheckVersion.GetVersion((list[0]).ToString()),
                        Cur_Version = "Version " + bootCheckVersion.GetVersion((list[0]).ToString()),
                        No_check_version = BootCheckVersion.No_check_version,
                        URL = list[1]
                    };
                    // CheckNew runs only when the flag above is true. Its results reach
                    // Chkv_Update_Event through the handler subscribed at the top.
                    if (BootCheckVersion.No_check_version)
                    {
                        bootCheckVersion.CheckNew(BootCheckVersion.Cur_Version, updateSetting.URL, false);
                    }
                }
            }
        }
        #endregion 视图加载事件
        #region 日志处理方法
        /// <summary>
        /// 错误打印方法、 
        /// </summary>
        /// <param name="ex"></param>
        static void PrintError(Exception ex)
        {
            // Exceptions are shown in a message box only in test mode and are otherwise dropped.
            if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
        #endregion
        #region 鼠标事件
        /// <summary>
        /// 按住鼠标左键拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left mouse button is not down, and the catch turns that
                // into a test-mode message.
                this.DragMove();
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }
        #endregion 鼠标事件
        #region 选项事件
        /// <summary>
        /// 切换设备事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbxDeviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Resets the code-union button to its unselected color. This also runs when
                // btnCodeUnion_Click clears the selection, before that handler sets the selected
                // color.
                btnCodeUnion.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF363641"));
                // A cleared selection (index -1) only resets the button color and leaves the
                // content as it is.
                if (lbxDeviceList.SelectedItem != null)
                {
                    this.imgNoDevice.Visibility = Visibility.Collapsed;
                    this.txbNoDevice.Visibility = Visibility.Collapsed;
                    this.lbxDeviceList.Visibility = Visibility.Visible;
                    DeviceCLS clsDevice = (DeviceCLS)lbxDeviceList.SelectedItem;
                    // The class name is always "Device", so Sub_DynLoadDeviceUI creates the type
                    // DeviceUI.Device from the device's DEVICE_UI assembly.
                    Sub_DynLoadDeviceUI(clsDevice.DEVICE_UI, "Device", clsDevice, clsDevice.DEVICE_WORKSAPCE_PATH);
                }
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }
        #endregion 选项事件
        #region 点击事件

        /// <summary>
        /// 代码联合的按钮点击显示代码联合下的相关视图。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCodeUnion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the selection raises SelectionChanged with no item, which only recolors
                // this button before it is highlighted below.
                lbxDeviceList.SelectedIndex = -1;
                // A positive user_id means a user is logged in, so the logged-in view is shown;
                // otherwise the initial view is.
                if (UtilityUI.Common.FullUserInfo.user_id > 0)
                {
                    if (m_lstBeforeShowDeviceUI.Count > 0)
                    {
                        ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
                    }
                    // The device UI in view is told to hide first, and the list is cleared
                    // afterwards, so copy-data with dwData 2 is no longer forwarded while a
                    // code-union view is shown.
                    ctrlContent.Content = m_cmcCodeUnionLogin;
                    m_lstBeforeShowDeviceUI.Clear();
                }
                else
                {
                    if (m_lstBeforeShowDeviceUI.Count > 0)
                    {
                        ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
                    }
                    ctrlContent.Content = m_cmcCodeUnionInit;
                    m_lstBeforeShowDeviceUI.Clear();
                }
                // Marks the code-union button as selected. The next device selection resets it.
                btnCodeUnion.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF2A66EA"));
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }
        /// <summary>
        /// 菜单点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPopMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the settings popup. Its items are handled by the btnPop* handlers.
                this.menuPopSetting.IsOpen = true;
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPopCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateProgram();
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }

        /// <summary>
        /// 帮助
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPopHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens the help file named by the UserHelp key from the Help folder under the
                // start directory, using the shell's default handler for that file type.
                System.Diagnostics.Process.Start(
                    new System.Diagnostics.ProcessStartInfo() { FileName = File_Common.Get_StartPathDirectory() + @"\Help\" + Config_Common.Get_KeyValue("UserHelp") });
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }

        /// <summary>
        /// 版本详细信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnVersion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the full install string, while the button content only shows its part
                // before the first underscore.
                MessageBox.Show(m_strInstallNum, "GamingUtility");
            }
            catch (Exception ex)
            {
                PrintError(ex);
            }
        }
        #endregion 点击事件
        #region 代码联合正常通过判断（登录、产品详情）


        /// <summary>
        /// 用户登录初始界面
        /// </summary>
        /// <param name="strPhoneNumber"></param>
        public void JudgeLoginInfo(string strPhoneNumber)
        {
            // The login dialog is modal and gets a back-reference to this window through
            // g_wpfMainWindow.
            m_windowLogin = new UtilityUI.Views.LoginWindow(strPhoneNumber);
            m_windowLogin.g_wpfMainWindow = this;
            m_windowLogin.ShowDialog();
        }
        /// <summary>
        /// 用户注册窗口
        /// </summary>
        public void JudgeRegistInfo()
        {
            // The registration dialog is also modal and gets the same back-reference.
            UtilityUI.Views.RegistWindow regWindow = new UtilityUI.Views.RegistWindow();
            regWindow.g_wpfMainWindow = this;
            regWindow.ShowDialog();
        }
        /// <summary>
        /// 加载初始代码联合 就是初始界面
        /// </summary>
        public void LoadInitInfo()
        {
            // Follows the same hide-then-replace order as btnCodeUnion_Click, so the device UI
            // hears OnShow(false) before it leaves ctrlContent.
            if (m_lstBeforeShowDeviceUI.Count > 0)
            {
                ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
            }
            ctrlContent.Content = m_cmcCodeUnionInit;
            m_lstBeforeShowDeviceUI.Clear();
        }
        /// <summary>
        /// 加载登录成功界面
        /// </summary>
        public void LoadLoginInfo()
        {
            // Same order as LoadInitInfo, showing the logged-in view instead.
            if (m_lstBeforeShowDeviceUI.Count > 0)
            {
                ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
            }
            ctrlContent.Content = m_cmcCodeUnionLogin;
            m_lstBeforeShowDeviceUI.Clear();
        }

        /// <summary>
        /// Swaps in the logged-in view without hiding any device UI and without clearing
        /// m_lstBeforeShowDeviceUI.
        /// </summary>
        public void LoadLoginInfo_Refresh()
        {
            ctrlContent.Content = m_cmcCodeUnionLogin;
        }
        /// <summary>
        /// 加载此设备的产品详情
        /// </summary>
        public void LoadOwnProductDetailInfo(UtilityUI.DTO.OwnProduct_Model modelOwnProduct)
        {
            // A new detail view is built for each product and replaces whatever ctrlContent held.
            // Its back-reference is set after it is placed in ctrlContent.
            m_cmcOwnProductDetail = new UtilityUI.CodeUnion.OwnProductDetailCMC(modelOwnProduct);
            ctrlContent.Content = m_cmcOwnProductDetail;
            m_cmcOwnProductDetail.g_wpfMainWindow = this;
        }
        /// <summary>
        /// 启动托管进程
        /// </summary>
        public void StartDeElevatedLaunch()
        {
            // The argument is the main executable's path and "--show", joined by "|". The helper
            // executable is started from the same base directory.
            string args = AppDomain.CurrentDomain.BaseDirectory + "GamingUtility.exe" + "|" + "--show";
            // 启动子进程
            System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "DeElevatedLaunch.exe", args);
        }
        #endregion 代码联合正常通过判断（登录、产品详情）
        //-------------------------------------------#region 创建构造函数、属性以及各种方法↑--------------------------------------------
        #endregion

        //-------------------------------------------#region 方法↓--------------------------------------------
        #region 重写方法
        /// <summary>
        /// 程序主窗口消息监听函数
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Any exception in the handler is shown in a message box, and zero is returned.
            try
            {
                // Core logging is checked against the configuration on every message the window
                // receives.
                if (Config_Common.Get_KeyValue("CruxLogSwitchFlag") == "True")
                {
                    LogManager.LogCrux("MainWindowProc", "核心日志：执行 MainWindowProc 方法 => " + "\n");
                }
                if (Config_Common.Get_KeyValue("CruxLogSwitchFlag") == "True")
                {
                    LogManager.LogCrux("DeviceFullMsg", "核心日志 CopyData => " + "\n" +
                                "hwnd：" + hwnd.ToString() + "\n" +
                                "msg：" + msg.ToString() + "\n" +
                                "wParam：" + wParam.ToString() + "\n" +
                                "lParam：" + lParam.ToString() + "\n" +
                                "handled：" + lParam.ToString() + "\n");
                }
                // In test mode the message number is replaced by a counter-driven value, so real
                // messages are processed as if they were device reports.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    // The counter only advances while TestSwitchFlag is on. LoadDeviceList reads
                    // it to pick the stress or dongle naming.
                    m_iTestFlag++;
                    // On the first message the test INI is created, the raw parameters are
                    // recorded, and DongleFlag is reset to false.
                    if (m_iTestFlag == 1)
                    {
                        File_Common.Create_Directory(gs_strIniDir);
                        File_Common.Create_File(gs_strIniPath);
                        INI_Common.Write_Item("TestDongle", "hwnd", " " + hwnd.ToString(), gs_strIniPath);
                        INI_Common.Write_Item("TestDongle", "wParam", " " + wParam.ToString(), gs_strIniPath);
                        INI_Common.Write_Item("TestDongle", "lParam", " " + lParam.ToString(), gs_strIniPath);
                        INI_Common.Write_Item("TestDongle", "DongleFlag", "false", gs_strIniPath);
                        msg = WM_COPYDATA;
                    }
                    // Messages 1 through 16 are all treated as WM_COPYDATA. For example, the 16th
                    // message still enters the device-report path with an empty report.
                    if (m_iTestFlag <= 16)
                    {
                        msg = WM_COPYDATA;
                    }
                    else if (m_iTestFlag > 16)
                    {
                        // After the 16th message, a message goes the WM_COPYDATA way only when
                        // DongleFlag in the INI file reads true. Otherwise it gets 0x0046, which
                        // the switch sends to default.
                        if (System.Convert.ToBoolean(INI_Common.Read_KeyValue("TestDongle", "DongleFlag", "false", gs_strIniPath)) == true)
                        {
                            msg = WM_COPYDATA;
                        }
                        else
                        {
                            msg = 0x0046;
                        }
                    }
                    LogManager.LogTest("DeviceFullMsg", "测试 CopyData => " + "\n" +
                                "hwnd：" + hwnd.ToString() + "\n" +
                                "msg：" + msg.ToString() + "\n" +
                                "wParam：" + wParam.ToString() + "\n" +
                                "lParam：" + lParam.ToString() + "\n" +
                                "handled：" + lParam.ToString() + "\n");
                }
                // Only WM_COPYDATA and 0x0465 are handled. Every other message falls to default
                // and returns zero with handled left false, so WPF still processes it.
                switch (msg)
                {
                    //接受backgroundWorker传来的第一组数据
                    case WM_COPYDATA:

                        // Stays empty unless a type 0 or 1 payload is decoded below. In test mode
                        // it stays empty, so GetDeviceConfigInfo receives "".
                        string strFirstInfo = string.Empty;
                        LogManager.LogCrux("DeviceCrux", "实际处理_步骤1 DeviceInfo" + "\n");
                        // In test mode no struct is read from lParam. A true DongleFlag sets the
                        // counter to 17 for the dongle naming in LoadDeviceList and is reset at
                        // once, so it takes effect once per INI change.
                        if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                        {
                            if (System.Convert.ToBoolean(INI_Common.Read_KeyValue("TestDongle", "DongleFlag", "false", gs_strIniPath)) == true)
                            {
                                m_iTestFlag = 17;
                                INI_Common.Write_Item("TestDongle", "DongleFlag", "false", gs_strIniPath);
                            }
                        }
                        else
                        {
                            LogManager.LogCrux("DeviceCrux", "实际处理_步骤2 DeviceInfo" + "\n");
                            // lParam is taken as a pointer to a COPYDATASTRUCT, and its dwData
                            // selects one of three routes.
                            m_stuCopyData = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                            // Types 0 and 1 are device reports decoded here. Type 2 and any other
                            // value are handed to a device UI, and the method returns early for
                            // them.
                            if ((int)m_stuCopyData.dwData == 0 ||
                                (int)m_stuCopyData.dwData == 1)
                            {
                                // Reads from lParam a block of twice the struct size plus cbData
                                // bytes, then decodes the part after the doubled struct size as
                                // UTF-16. If SizeOf returned 24 and cbData were 100, it would copy
                                // 148 bytes and decode bytes 48 to 147 as 50 characters.
                                var dwSize = Marshal.SizeOf(m_stuCopyData) * 2;
                                var cbSize = dwSize + m_stuCopyData.cbData;
                                //分配内存
                                var byData = new byte[cbSize];
                                //拷贝
                                Marshal.Copy(lParam, byData, 0, cbSize);
                                //首字符为 type
                                strFirstInfo = Encoding.Unicode.GetString(byData.Skip(dwSize).Take(cbSize - dwSize).ToArray());
                            }
                            else if ((int)m_stuCopyData.dwData == 2)
                            {
                                // Type 2 goes to the device UI currently on screen. Nothing is
                                // forwarded while a code-union view is shown, because those views
                                // empty m_lstBeforeShowDeviceUI.
                                if (Config_Common.Get_KeyValue("TestDeviceUIFlag") == "True")
                                {
                                    LogManager.LogTest("DeviceUI", "测试 OnCopyData 方法 => " + "\n" +
                                                    "m_stuCopyData：" + m_stuCopyData.ToString() + "\n");
                                }
                                if (m_lstBeforeShowDeviceUI.Count > 0)
                                {
                                    ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnCopyData(m_stuCopyData, lParam);
                                }
                                // Returning here skips the device-list update, so forwarded
                                // messages never reach Refresh_devices.
                                return IntPtr.Zero;
                            }
                            else
                            {
                                // Any other type goes to the most recently selected or created
                                // device UI, even when a code-union view is on screen.
                                if (Config_Common.Get_KeyValue("TestDeviceUIFlag") == "True")
                                {
                                    LogManager.LogTest("DeviceUI", "测试 OnCopyData 方法 => " + "\n" +
                                                    "m_stuCopyData：" + m_stuCopyData.ToString() + "\n");
                                }
                                if (m_lstCurrentShowDeviceUI.Count > 0)
                                {
                                    ((IDeviceAction)m_lstCurrentShowDeviceUI[0]).OnCopyData(m_stuCopyData, lParam);
                                }
                                // Same early return as type 2, so only types 0 and 1 update the
                                // device list.
                                return IntPtr.Zero;
                            }
                            // Only types 0 and 1 reach this log line with the decoded string.
                            LogManager.LogCrux("DeviceCrux", "实际处理_步骤3 -> strFirstInfo ：" + strFirstInfo + "\n");
                        }
                        //清除字符串两端的空格
                        string StrFirstInfo = strFirstInfo.Trim();

                        // The trimmed report is logged separately in test mode.
                        if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                        {
                            LogManager.LogTest("DeviceTest", "测试 DeviceInfo ：" + StrFirstInfo + "\n");
                        }

                        //处理设备基础信息
                        StrFirstInfo = DeviceInfoProcess.GetDeviceConfigInfo(StrFirstInfo, m_strStartPath, "Configs.xml", (int)m_stuCopyData.dwData, m_lstDeviceID_Key);
                        //发送设备基础信息
                        Refresh_devices(StrFirstInfo);
                        // A device report leaves the message unhandled, so WPF's own processing
                        // still runs.
                        break;
                    // Message 0x0465 with lParam 101 brings the window back, un-minimized,
                    // visible, in the taskbar and active. Any other lParam does nothing.
                    case 0x0465:
                        if (lParam.ToInt32() == 101)
                        {
                            if (this.WindowState == System.Windows.WindowState.Minimized)
                                this.WindowState = System.Windows.WindowState.Normal;
                            this.Visibility = Visibility.Visible;
                            this.ShowInTaskbar = true;
                            this.Activate();
                        }
                        else
                        {
                            break;
                        }
                        break;
                    default:
                        // Unmatched messages return at once without reaching the shared return
                        // below.
                        return IntPtr.Zero;
                }
            }
            catch (Exception EX)
            {
                // Exceptions from the hook are always shown, whatever the test flags say.
                MessageBox.Show(EX.ToString());
            }
            return IntPtr.Zero;
        }
        //主窗口的相关代买
        private void MainMode_Devices_msg(int DEVICE_ENABLE, string DEVICE_ID, JObject INFO)
        {
            try
            {
                // Errors from list processing are shown only in test mode; otherwise they are
                // dropped.
                ProcessDeviceListInfo(INFO);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    System.Windows.MessageBox.Show(ex.ToString());
                }
            }
        }
        private void MainWindow_Refresh_devices(string str)
        {
            // Hands the processed device string on to MainMode, closing the path from WM_COPYDATA
            // back to Devices_msg.
            MainMode.Get_Device_Msg(str);
        }

        /// <summary>
        /// 处理接受到的设备信息
        /// </summary>
        /// <param name="INFO">设备基础信息</param>
        private void ProcessDeviceListInfo(JObject INFO)
        {
            // These conversions run outside the try. A missing key gives null, which converts to
            // 0, so a report without DEVICE_ARRIVAL is handled as a removal.
            int DEVICE_ARRIVAL = System.Convert.ToInt16(INFO["DEVICE_ARRIVAL"]);
            int DEVICE_ENABLE = System.Convert.ToInt16(INFO["DEVICE_ENABLE"]);
            try
            {
                // 1 adds or updates a device, 0 removes it, and any other value is ignored.
                // DEVICE_ENABLE is read but not used here.
                if (DEVICE_ARRIVAL == 1)//插入
                {
                    LoadDeviceList(INFO);
                }
                else if (DEVICE_ARRIVAL == 0)//拔出
                {
                    DeleteDeviceList(INFO);
                }
            }
            catch (Exception)
            {
                // Exceptions from adding or removing are swallowed here, though both helpers also
                // catch their own.
                return;
            }
        }
        #endregion 重写方法

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // The start directory is stored before the UI state is decided. The device-report path
            // passes it to GetDeviceConfigInfo.
            m_strStartPath = File_Common.Get_StartPathDirectory();
            string m_CultureName = "zh-CN";
            // The code-union rows are collapsed when HideCodeUnionFlag is "True". Otherwise they
            // are collapsed unless the thread culture is zh-CN and the time zone's standard name
            // matches the given text.
            if (Config_Common.Get_KeyValue("HideCodeUnionFlag") == "True")
            {
                gridRow_Blank.Height = new GridLength(0);
                gridRow_CodeUnion.Height = new GridLength(0);
                // The 88 units freed by the collapsed rows are given to the list box's maximum
                // height.
                lbxDeviceList.MaxHeight = lbxDeviceList.MaxHeight + 88;
            }
            else
            {
                if (!(Thread.CurrentThread.CurrentCulture.Name == m_CultureName &&
                        TimeZone.CurrentTimeZone.StandardName == "中国标准时间"))
                {
                    gridRow_Blank.Height = new GridLength(0);
                    gridRow_CodeUnion.Height = new GridLength(0);
                    lbxDeviceList.MaxHeight = lbxDeviceList.MaxHeight + 88;
                }
            }
            // Must run after the rows are sized, because Sub_ProcessLoadUI treats a zero-height
            // code-union row as "code union hidden".
            Sub_ProcessLoadUI();
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        private void GetDeviceEnum()
        {
            // This window's handle is sent as wParam so the daemon knows where to send its
            // WM_COPYDATA replies.
            int intHwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle.ToInt32();
            // RegisterWindowMessage returns the same message number in every process that
            // registers the same string, which lets both sides agree on the request.
            int uMsg = RegisterWindowMessage("{D0D11D16-5AE9-4E4F-B777-BA7A4CA2F15C}");
            IntPtr hwndDaemon = new IntPtr(0);
            // Looks up the daemon by window class only; a null title matches any title.
            hwndDaemon = FindWindow("{B18F719F-CC09-4562-8C1F-7644ACC5BE51}", null);
            // Without a daemon window no request is sent, and the list stays empty until some
            // report arrives.
            if (hwndDaemon == IntPtr.Zero)
            {
                return;
            }
            // PostMessage queues the request and returns without waiting, so replies arrive later
            // through MainWindowProc.
            PostMessage(hwndDaemon, uMsg, intHwnd, 0);//超级Dongle Daemon 改第3参数
        }
        /// <summary>
        /// 加载设备列表
        /// </summary>
        /// <param name="jobj"></param>
        private void LoadDeviceList(JObject jobj)
        {
            //不等于空 转换成设备Device类实例
            if (jobj.Count > 0)
            {
                // Any exception is logged and shown in a message box, whatever the test flags say.
                try
                {
                    DeviceCLS clsDevice = new DeviceCLS();
                    // A device report brings a hidden window back into view and activates it.
                    if (!this.IsVisible)
                    {
                        this.Show();
                        this.Activate();
                    }
                    //如果没有这个设备ID
                    if (!DeviceList.ToList().Exists(a => a.DEVICE_ID == jobj["DEVICE_ID"].ToString()))
                    {
                        //检查是否开启调试功能
                        if (Config_Common.Get_KeyValue("TestDeviceUIFlag") == "True")
                        {
                            // The debug flag is copied into each new device object when the device
                            // is created.
                            clsDevice.TestDeviceUIFlag = true;
                        }
                        else
                        {
                            clsDevice.TestDeviceUIFlag = false;
                        }
                        //初始化设备类
                        clsDevice.DEVICE_ARRIVAL = Convert.ToInt16(jobj["DEVICE_ARRIVAL"]);
                        clsDevice.DEVICE_ID = jobj["DEVICE_ID"].ToString();
                        clsDevice.ConnectModel = jobj["DEVICE_CONNECT"].ToString();
                        clsDevice.DEVICE_WORKSAPCE_PATH = jobj["DEVICE_WORKSAPCE_PATH"].ToString();
                        clsDevice.DEVICE_UI = jobj["DEVICE_UI"].ToString();
                        clsDevice.DEVICE_ICON = jobj["DEVICE_ICON"].ToString();

                        // The icon path is the device's workspace folder joined with its icon file
                        // name.
                        clsDevice.DeviceImagePath = clsDevice.DEVICE_WORKSAPCE_PATH + "\\" + jobj["DEVICE_ICON"].ToString();
                        clsDevice.DEVICE_DAEMON = jobj["DEVICE_DAEMON"].ToString();
                        clsDevice.DEVICE_NAME = jobj["DEVICE_NAME"].ToString();
                        clsDevice.DEVICE_ENABLE = jobj["DEVICE_ENABLE"].ToString();
                        // DisableDevice is set to true for every newly reported device.
                        clsDevice.DisableDevice = true;

                        clsDevice.FWversion = jobj["FWversion"].ToString(); ;
                        clsDevice.USBexe = jobj["USBexe"].ToString();
                        clsDevice.OTAexe = jobj["OTAexe"].ToString();
                        clsDevice.BLEexe = jobj["BLEexe"].ToString();
                        // Gives the device the smallest number not yet used in DeviceList.
                        clsDevice.DEVICENUMBERID = Sub_GetNumberID();
                        //设备UI是否存在
                        System.Windows.Threading.Dispatcher mDispatcher;
                        // Only devices that name a UI assembly are added to the list. A device
                        // with an empty DEVICE_UI gets a fully built object that is then dropped.
                        if (clsDevice.DEVICE_UI != String.Empty)
                        {
                            mDispatcher = this.lbxDeviceList.Dispatcher;
                            // 添加任务到线程池中执行
                            ThreadPool.QueueUserWorkItem(new WaitCallback(a =>
                            {
                                // Invoke runs AddDeviceData synchronously on the list box's
                                // dispatcher, so DeviceList is changed on the UI thread. The
                                // one-second sleep afterwards only holds the pool thread.
                                mDispatcher.Invoke(new DelegAddDeviceData(AddDeviceData), clsDevice); // 调用子线程中的代码   
                                Thread.Sleep(1000);//需要配置文件
                            }));

                        }
                        // Stress-test handling runs only in test mode and is driven by
                        // TestStress_Device_Value.
                        if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                        {
                            int intTestStressCount = System.Convert.ToInt32(Config_Common.Get_KeyValue("TestStress_Device_Value"));
                            // A count of 0 empties DeviceList. The add is queued on the pool, so
                            // it may run after this Clear.
                            if (intTestStressCount == 0)
                            {
                                DeviceList.Clear();
                            }
                            else if (intTestStressCount > 0)
                            {
                                // When the counter is exactly 16, N clones are added with numbered
                                // IDs and names. A count of 3 adds Test1 to Test3 and renames the
                                // real device to "Test0-" plus its name.
                                if (this.m_iTestFlag == 16)
                                {
                                    clsDevice.DEVICE_NAME = "Test0-" + clsDevice.DEVICE_NAME;
                                    for (int intIndex = 1; intIndex <= intTestStressCount; intIndex++)
                                    {
                                        DeviceCLS clsTestDevice = new DeviceCLS();
                                        // The clone starts as a property copy of the real device,
                                        // and then its ID, image and name are replaced.
                                        clsTestDevice = UtilityUI.Common.ReflectProcess.MappingProperty<DeviceCLS, DeviceCLS>(clsDevice);
                                        clsTestDevice.DEVICE_ID = @"\\?\hid#vid_17ef&pid_6117&mi_02&col01#8&39fa6fe&0&0000#{555e55b2-f16f-11cf-88cb-001111000030}-" + intIndex.ToString();
                                        clsTestDevice.DeviceImagePath = clsDevice.DEVICE_WORKSAPCE_PATH + "\\pic-Device2.png";
                                        clsTestDevice.DEVICE_NAME = "Test" + intIndex.ToString();
                                        DeviceList.Add(clsTestDevice);
                                    }
                                }
                                else if (this.m_iTestFlag == 17)
                                {
                                    // A counter of 17, set when DongleFlag was seen, only prefixes
                                    // the real device's name with "Dongle-".
                                    clsDevice.DEVICE_NAME = "Dongle-" + clsDevice.DEVICE_NAME;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A device that is already listed only has its DEVICE_ENABLE updated, and
                        // its UI and selection are left as they are.
                        DeviceList.ToList().Find(var => var.DEVICE_ID == jobj["DEVICE_ID"].ToString()).DEVICE_ENABLE = jobj["DEVICE_ENABLE"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    // Failures are written to the log and shown to the user.
                    LogManager.LogOut(ex.ToString());
                    MessageBox.Show(ex.ToString());
                }

            }
        }

        /// <summary>
        /// 移除设备列表，包括清除设备UI相关配置信息
        /// </summary>
        /// <param name="jobj"></param>
        private void DeleteDeviceList(JObject jobj)
        {
            try
            {
                // An empty report, or one for an unknown DEVICE_ID, changes nothing.
                if (jobj.Count > 0)
                {
                    DeviceCLS clsDevice = DeviceList.ToList().Find(a => a.DEVICE_ID == jobj["DEVICE_ID"].ToString());
                    if (clsDevice == null)
                    {
                        return;
                    }
                    // 设备UI未加载（如工作目录不存在）时也要移除设备
                    UserControl userControl = m_dicDeviceUI.Where(dic => dic.Key == clsDevice.DEVICE_ID).Select(dic => dic.Value).FirstOrDefault();
                    // The device leaves the list before its UI is shut down, and the lookups above
                    // take place before the removal.
                    DeviceList.Remove(clsDevice);
                    if (userControl != null)
                    {
                        // The device UI is told the device was removed, then told to exit, and
                        // then destroyed through the factory, in that order.
                        IDeviceAction deviceAction = (IDeviceAction)userControl;
                        deviceAction.OnDeviceRemoved(clsDevice.DEVICE_WORKSAPCE_PATH);
                        deviceAction.OnExit();
                        m_clsDeviceUIFactory.DestroyUIObject(userControl, clsDevice);
                    }
                    // The ID leaves both the key list and the cache, so plugging the device in
                    // again builds a fresh UI.
                    m_lstDeviceID_Key.Remove(clsDevice.DEVICE_ID);
                    m_dicDeviceUI.Remove(clsDevice.DEVICE_ID);
                    // Selecting index 0 shows the first remaining device. This runs even when the
                    // removed device was not the one on screen.
                    if (lbxDeviceList.Items.Count > 0)
                    {
                        lbxDeviceList.SelectedIndex = 0;
                    }
                    // With no devices left, this switches to the empty-list state.
                    Sub_ProcessLoadUI();
                }
            }
            catch (Exception ex)
            {
                // Removal errors are shown only when BT_MessageBox_SwitchFlag is "True".
                if (Config_Common.Get_KeyValue("BT_MessageBox_SwitchFlag") == "True")
                {
                    System.Windows.MessageBox.Show("DeleteDeviceList Exception：" + "\n" + ex.ToString(), "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }
        #endregion 方法

        //-------------------------------------------#stage 方法↓--------------------------------------------
        #region Stage方法

        void Chkv_Update_Event(VersionStatus status, bool update_flag)
        {
            // Marshals to the UI thread so the handler can touch btnUpdateDriver whichever thread
            // raises the event.
            this.Dispatcher.Invoke(new Action(() =>
            {
                switch (status)
                {
                    case VersionStatus.Renewable:
                        // Only the Renewable status changes anything: it marks the update button's
                        // Tag as "True". All other statuses are ignored.
                        btnUpdateDriver.Tag = "True";
                        break;
                    case VersionStatus.Newest:
                        break;
                    case VersionStatus.Null:
                        break;
                    default:
                        break;
                }
            }));
        }

        private void Main_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            // Runs only at 150% scaling in both directions and only when the height is exactly
            // 706. The window then moves to the top-left corner and shrinks by 20 wide and 10
            // high, so a second change at this scale no longer matches 706.
            if (e.NewDpi.DpiScaleX == 1.5 && e.NewDpi.DpiScaleY == 1.5)
            {
                int intCount = 0;
                if (this.Height == 706 && intCount < 2000)
                {
                    this.Top = 0;
                    this.Left = 0;
                    this.Height = this.Height - 10;
                    this.Width = this.Width - 20;
                }
            }
        }

        /// <summary>
        /// The delegate type that LoadDeviceList passes to Dispatcher.Invoke to run AddDeviceData
        /// on the UI thread.
        /// </summary>
        delegate void DelegAddDeviceData(DeviceCLS clsDevice);

        /// <summary>
        /// 添加设备到设备列表并选中
        /// </summary>
        /// <param name="clsDevice">设备信息</param>
        private void AddDeviceData(DeviceCLS clsDevice)
        {
            // Must run on the UI thread, since DeviceList feeds the list box.
            DeviceList.Add(clsDevice);
            if (lbxDeviceList.Items.Count > 0)
            {
                // The first device after startup is selected at index 0; later devices select the
                // newest entry. A change of selection reaches lbxDeviceList_SelectionChanged,
                // which shows the device's UI.
                if (m_bFirstLoadFlag == true)
                {
                    lbxDeviceList.SelectedIndex = 0;
                    m_bFirstLoadFlag = false;
                }
                else
                {
                    lbxDeviceList.SelectedIndex = DeviceList.Count - 1;
                }
            }
        }

        /// <summary>
        /// 动态加载设备界面UI
        /// </summary>
        /// <param name="dllName">DLL名</param>
        /// <param name="classname">类名</param>
        /// <param name="jobj">设备具体信息</param>
        private void Sub_DynLoadDeviceUI(string dllName, string classname, object jobj, string DEVICE_WORKSAPCE_PATH)
        {
            DeviceCLS clsDevice;
            try
            {
                clsDevice = (DeviceCLS)jobj;
                // A cached UI is only shown again: the previous UI is hidden, both tracking lists
                // point to this one, and it gets OnShow(true). It is not initialized a second
                // time.
                if (m_dicDeviceUI.Keys.Contains(clsDevice.DEVICE_ID.ToString()))
                {
                    UserControl userControl = m_dicDeviceUI.Where(dic => dic.Key == clsDevice.DEVICE_ID).Select(dic => dic.Value).First();
                    IDeviceAction deviceAction = (IDeviceAction)userControl;
                    if (m_lstBeforeShowDeviceUI.Count > 0)
                    {
                        ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
                    }
                    ctrlContent.Content = userControl;
                    m_lstCurrentShowDeviceUI.Clear();
                    m_lstCurrentShowDeviceUI.Add(userControl);

                    m_lstBeforeShowDeviceUI.Clear();
                    m_lstBeforeShowDeviceUI.Add(userControl);
                    deviceAction.OnShow(true, "显示设备UI");
                    return;
                }
                // If the workspace folder does not exist, it is created and no UI is loaded for
                // this selection. The device only gets a UI when it is selected again.
                string path = DEVICE_WORKSAPCE_PATH;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                else
                {
                    // Loading runs through the dispatcher, so the configured LoadDeviceUI_Delay
                    // wait also blocks the UI thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        string filepath = path;
                        string fileName = dllName;
                        string nameSpace = "DeviceUI";
                        string typeName = classname;
                        Thread.Sleep(Convert.ToInt32(Config_Common.Get_KeyValue("LoadDeviceUI_Delay")) * 1000);
                        // The assembly is loaded from the workspace folder joined with dllName. A
                        // workspace of C:\W and a DEVICE_UI of X.dll load C:\W\X.dll and create
                        // DeviceUI.<classname>.
                        Assembly assembly = Assembly.LoadFile(filepath + @"\" + fileName);
                        Type type = assembly.GetType(nameSpace + "." + typeName);
                        object obj = assembly.CreateInstance(nameSpace + "." + typeName);
                        // The created object must implement IDeviceAction, and the factory's
                        // result must be a UserControl. Otherwise a cast throws, and the catch
                        // logs and shows the error.
                        IDeviceAction deviceAction = (IDeviceAction)obj;
                        UserControl uc = (UserControl)m_clsDeviceUIFactory.CreateUIObject(obj);
                        // Only a UI created for a new ID is cached and becomes the current target
                        // for copy-data messages.
                        if (!m_dicDeviceUI.Keys.Contains(clsDevice.DEVICE_ID.ToString()))
                        {
                            m_dicDeviceUI.Add(clsDevice.DEVICE_ID, uc);
                            m_lstDeviceID_Key.Add(clsDevice.DEVICE_ID);
                            m_lstCurrentShowDeviceUI.Clear();
                            m_lstCurrentShowDeviceUI.Add(uc);
                        }
                        // The previous UI is hidden before the new one is initialized and placed
                        // in ctrlContent.
                        if (m_lstBeforeShowDeviceUI.Count > 0)
                        {
                            ((IDeviceAction)m_lstBeforeShowDeviceUI[0]).OnShow(false, "隐藏设备UI");
                        }
                        // Every device UI is initialized with the device object, the "DarkTheme"
                        // theme and the "zh-Hans" language.
                        deviceAction.OnInitialize(jobj, "DarkTheme", "zh-Hans");
                        //加载相应设备UI界面
                        ctrlContent.Content = m_dicDeviceUI.Where(dic => dic.Key == clsDevice.DEVICE_ID).Select(dic => dic.Value).First();
                        m_lstBeforeShowDeviceUI.Clear();
                        m_lstBeforeShowDeviceUI.Add(uc);

                        // OnDeviceArrival is called only after the UI is on screen. The UI is then
                        // remembered for the macro dialog's "InitMacro" refresh.
                        deviceAction.OnDeviceArrival(clsDevice.DEVICE_WORKSAPCE_PATH);//设备插入调用
                        nifaDeviceAction = deviceAction;
                    }));
                }
            }
            catch (Exception ex)
            {
                LogManager.LogOut(ex.ToString());
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 延续编号ID
        /// </summary>
        /// <returns></returns>
        private int Sub_GetNumberID()
        {
            // 0 is returned when every number from 1 to 999 is already taken.
            int intResultValue = 0;//错误
            try
            {
                int intResult = 1;
                // Returns the smallest free number. With devices numbered 1, 2 and 4, the loop
                // stops at 3.
                for (int intIndex = intResult; intIndex < 1000; intIndex++)
                {
                    DeviceCLS clsDevice = DeviceList.ToList().Find(a => a.DEVICENUMBERID == intIndex);
                    if (clsDevice == null)
                    {
                        intResultValue = intIndex;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // The catch rethrows the exception unchanged.
                throw;
            }
            return intResultValue;
        }

        private void Sub_ProcessLoadUI()
        {
            // Only the empty case is handled. A non-empty list is left for the selection logic to
            // show.
            if (DeviceList.Count <= 0)
            {
                this.imgNoDevice.Visibility = Visibility.Visible;
                this.txbNoDevice.Visibility = Visibility.Visible;
                this.lbxDeviceList.Visibility = Visibility.Collapsed;
                // A zero-height code-union row, set by Init, means code union is hidden, so the
                // plain no-device view is shown.
                if (gridRow_CodeUnion.Height == new GridLength(0))
                {
                    ctrlContent.Content = m_cmcNo_CodeUnion_Device;
                }
                else
                {
                    // Otherwise it acts like a click on the code-union button and shows the login
                    // or initial view.
                    this.btnCodeUnion_Click(this, new RoutedEventArgs());
                }

            }
        }

        private void mainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Every cached device UI gets OnExit when the window closes. The close is never
            // cancelled here.
            if (m_dicDeviceUI.Count > 0)
            {
                foreach (var item in m_dicDeviceUI.Values)
                {
                    IDeviceAction deviceAction = (IDeviceAction)item;
                    deviceAction.OnExit();
                }
            }

        }
        #endregion 方法
        //-------------------------------------------#method  方法↑--------------------------------------------

        //********** 客户升级逻辑代码模块 **********
        /// <summary>
        /// 客户手动升级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdateDriver_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same post-and-return pattern as GetDeviceEnum, with its own registered
                // message and daemon class. Failures, including a missing daemon, are swallowed
                // silently.
                int intHwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle.ToInt32();
                int uMsg = RegisterWindowMessage("{10CE2DA8-24DF-44E4-ABD0-26761DD9204E}");
                IntPtr hwndDaemon = new IntPtr(0);
                hwndDaemon = FindWindow("{D9E23AC1-E25C-4509-9869-1CEC7FEB7D00}", null);
                if (hwndDaemon == IntPtr.Zero)
                {
                    return;
                }
                PostMessage(hwndDaemon, uMsg, intHwnd, 0);//客户自动升级（超级Dongle Daemon 改第3参数）
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// The link opens through the shell's default handler. Marking the event handled stops the
        /// frame from navigating itself.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        public const int WM_GETTEXT = 0xD;  //判断窗口是否为空，一般用于外壳函数
        public const int WM_SETTEXT = 0xC;  //向窗口写入
        public const int WM_SIZING = 532;   //触发窗体大小改变
        /// <summary>
        /// Used by MainWindowProc's switch and forced as the message number by the test mode.
        /// </summary>
        public const int WM_COPYDATA = 0x004A; //此消息用于在进程之间传递数据 
        public const int WM_LBUTTONDBLCLK = 0x203;//用于双击

        //由进程发送去目的窗口的消息
        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        /// <summary>
        /// The three PostMessage overloads share the same user32 entry point and differ only in
        /// parameter types. The calls in this class pass int values and bind to the first overload.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Returns IntPtr.Zero when no window matches; both callers check for that before posting.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(
           string lpClassName,             // LPCTSTR lpClassName
           string lpWindowName
            );
        /// <summary>
        /// Maps a string to a message number that is the same in every process that registers that
        /// string; zero means the call failed.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int RegisterWindowMessage(string lpString);

        
    }
}
