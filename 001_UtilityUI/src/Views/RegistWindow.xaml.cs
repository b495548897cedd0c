/*
 * 注册窗口：由主窗口以模态方式打开，用户输入手机号获取短信验证码，再提交验证码和密码注册。
 * Init 在 Loaded 时运行并使主窗口变暗（g_wpfMainWindow），Exit 在 Closed 时恢复主窗口，
 * 所以打开前必须设置 g_wpfMainWindow。事件处理中的异常只在 TestSwitchFlag 为 "True" 时显示。
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;

namespace UtilityUI.Views
{
    /// <summary>
    /// RegistWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RegistWindow : Window, IWpfWindowAction
    {
        //主窗口
        public MainWindow g_wpfMainWindow;

        public RegistWindow()
        {
            InitializeComponent();
        }

        #region 控件事件
        /// <summary>
        /// If g_wpfMainWindow was not set, Init resets the prompt texts and then throws at the
        /// opacity step. The window stays open and the main window is not dimmed.
        /// </summary>
        private void registWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Closed runs for every way the window closes, including the Close after a successful
        /// registration, so the main window's opacity always goes back through Exit.
        /// </summary>
        private void registWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                Exit();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// The handler is async void to fit the event signature. Awaiting inside the try lets
        /// exceptions from GetVerifyCode land in this catch instead of escaping to the dispatcher.
        /// </summary>
        private async void btnGetVerifyCode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //获取验证码
                await GetVerifyCode();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Same pattern as the code button: errors from the awaited registration flow are caught
        /// here.
        /// </summary>
        private async void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //处理注册信息
                await ProcessRegistInfo();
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
                //退出注册窗口
                this.Close();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }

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
        private void txtVerifyCode_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(txtVerifyCode, "请输入验证码", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        private void txtVerifyCode_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(txtVerifyCode, "请输入验证码", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// A PasswordBox has no Text that could hold a prompt, so the hint lives in txbHint_Regist
        /// laid over it. The hint hides on focus and returns on blur only while the password is
        /// empty.
        /// </summary>
        private void pwdRegist_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(pwdRegist.Password, txbHint_Regist, "请设置密码，6-20位", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        private void pwdRegist_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(pwdRegist.Password, txbHint_Regist, "请设置密码，6-20位", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        #endregion 控件事件

        #region 对外方法
        //初始化
        public void Init()
        {
            //设置前缀
            m_strPrefix = "86";
            //控件初始化
            txtPhoneNumber.Text = "请输入手机号";
            // The boxes start with exactly the strings that the focus handlers and ReplacePrompt
            // compare against. Changing one here without the others would let the prompt be read
            // as real input.
            txtVerifyCode.Text = "请输入验证码";
            txbHint_Regist.Text = "请设置密码，6-20位";

            //主窗口变暗
            g_wpfMainWindow.Opacity = 0.5;
        }
        //退出
        public void Exit()
        {
            //主窗口恢复
            g_wpfMainWindow.Opacity = 1;
        }
        #endregion 对外方法

        #region 私有方法
        /// <summary>
        /// Stays empty until Init runs on Loaded.
        /// </summary>
        private string m_strPrefix = string.Empty;        //前缀
        /// <summary>
        /// One request object is reused across attempts. ProcessRegistInfo overwrites phone and
        /// prefix first, then sms_code and password only after each check passes, and posts only
        /// when all checks pass. Every posted request therefore carries values from the current
        /// attempt.
        /// </summary>
        private ChangePasswordInfo_Request m_requestRegistInfo = new ChangePasswordInfo_Request();  //注册请求信息

        //获取验证码
        private async Task GetVerifyCode()
        {
            VerifyCodeInfo_Request requestVerifyCodeInfo = new VerifyCodeInfo_Request();  //用户验证码请求信息

            //设置参数
            requestVerifyCodeInfo.phone = txtPhoneNumber.Text.Trim();
            // The phone is then checked on the trimmed raw text. A box still showing the prompt,
            // which is 6 characters, fails the 11-character test just as an empty box does.
            requestVerifyCodeInfo.prefix = m_strPrefix;

            //判断手机号码
            if (requestVerifyCodeInfo.phone == string.Empty || requestVerifyCodeInfo.phone.Length != 11)
            {
                MessageBox.Show("请输入正确的手机号码！", "提示");
                txtPhoneNumber.Focus();
                return;
            }

            //发送请求
            VerifyCodeInfo verifyCodeInfo = await SmsVerifyCodeAPI.GetVerifyCode(Config_Common.Get_KeyValue("BaseURL") + "/sms/get-register-sms-code", requestVerifyCodeInfo);
            //判断返回状态
            if (verifyCodeInfo.status == Common.Enum_WebAPI.status.success.ToString())
            {
                //设置参数
                m_requestRegistInfo.phone = requestVerifyCodeInfo.phone;
                // Phone and prefix are copied into the register request only when the server
                // reports success.
                m_requestRegistInfo.prefix = requestVerifyCodeInfo.prefix;

                MessageBox.Show("验证码已发送。", "提示");
                txtVerifyCode.Focus();
            }
            else
            {
                // PostJson turns transport errors into a fail reply instead of throwing. This
                // branch therefore also shows network error text, such as an HTTP status code and
                // reason.
                MessageBox.Show(verifyCodeInfo.message, "提示");
                txtVerifyCode.Focus();
            }
        }

        //处理注册信息
        private async Task ProcessRegistInfo()
        {
            //判断手机号码
            if (UserInfoProcess.ReplacePrompt(txtPhoneNumber, "请输入手机号") == string.Empty || txtPhoneNumber.Text.Trim().Length != 11)
            {
                // Reached when ReplacePrompt gives an empty string, meaning the box is blank or
                // still shows its prompt, or when the trimmed text is not exactly 11 characters,
                // such as a 10-digit entry.
                MessageBox.Show("请输入正确的手机号码！", "提示");
                txtPhoneNumber.Focus();
                return;
            }

            //准备注册请求信息
            m_requestRegistInfo.phone = txtPhoneNumber.Text.Trim();
            // Phone and prefix are read again from the current box and Init's prefix, replacing
            // whatever GetVerifyCode stored.
            m_requestRegistInfo.prefix = m_strPrefix;
            //判断验证码
            if (UserInfoProcess.ReplacePrompt(txtVerifyCode, "请输入验证码") == string.Empty)
            {
                // Reached when the code box is blank or still shows its prompt.
                MessageBox.Show("请输入验证码！", "提示");
                txtVerifyCode.Focus();
                return;
            }

            // The code is stored trimmed, and only after it passed the check above.
            m_requestRegistInfo.sms_code = txtVerifyCode.Text.Trim();
            //判断密码
            if (pwdRegist.Password.Trim().Length < 6)
            {
                // Reached when the trimmed password is shorter than 6 characters. For example
                // "12345", or " abc  ", which is 3 characters after trimming.
                MessageBox.Show("请输入正确的密码！", "提示");
                pwdRegist.Focus();
                return;
            }

            // The trimmed password is what gets sent, so spaces at either end are dropped from the
            // registered password.
            m_requestRegistInfo.password = pwdRegist.Password.Trim();

            //发送注册请求
            LoginInfo loginInfo = await WebAPI_Post.PostJson<LoginInfo>(Config_Common.Get_KeyValue("BaseURL") + "/user/register", m_requestRegistInfo);

            //判断注册是否成功
            if (loginInfo.status == Common.Enum_WebAPI.status.success.ToString())
            {
                // Closing here raises Closed, which calls Exit and restores the main window.
                MessageBox.Show("注册成功。", "提示");
                this.Close();
            }
            else
            {
                // The window stays open with the entered values, so the user can correct them and
                // submit again.
                MessageBox.Show(loginInfo.message, "提示");
            }
        }
        #endregion 私有方法
    }
}
