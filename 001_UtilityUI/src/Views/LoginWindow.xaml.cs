/*
 * Drives a borderless sign-in dialog where a mobile number signs in either by password or by SMS
 * code, with the mode chosen by two radio buttons in one group. Each click and focus handler wraps
 * its work in try/catch. GetVerifyCode and ProcessUserLoginInfo check the number, fill request
 * objects held in fields, and call the web service at the configured BaseURL plus a path. On
 * success the profile is stored through ReflectProcess and the MainWindow in g_wpfMainWindow is
 * refreshed, so the caller must set that field before the window closes.
 */
using System;
using System.CodeDom;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;

namespace UtilityUI.Views
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        //主窗口
        public MainWindow g_wpfMainWindow;

        /// <summary>
        /// Leaves m_strPhoneNumber empty, so Init puts an empty string into the phone box.
        /// </summary>
        public LoginWindow()
        {
            InitializeComponent();
        }
        //strPhoneNumber:电话号码
        public LoginWindow(string strPhoneNumber)
        {
            InitializeComponent();
            // Only stored here; Init copies it into txtPhoneNumber when the window raises Loaded.
            m_strPhoneNumber = strPhoneNumber;
        }  

        #region 控件事件
        private void loginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                // Errors are swallowed unless the TestSwitchFlag config value is exactly "True",
                // in which case the full exception text is shown; every handler below follows this
                // pattern.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        private void loginWindow_Closed(object sender, EventArgs e)
        {
            // Runs on every close path, both the close button and a successful sign-in; if
            // g_wpfMainWindow was never set, the resulting NullReferenceException falls to the
            // catch.
            try
            {
                //恢复主窗口
                g_wpfMainWindow.Opacity = 1;
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }

        private void btnForgetPassword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //打开忘记密码登录窗口
                ForgetPasswordWindow forgetPasswordWindow = new ForgetPasswordWindow(txtPhoneNumber.Text);
                // Back-reference the reset dialog needs: its Init dims this window and its Exit
                // restores it.
                forgetPasswordWindow.g_wpfLoginWindow = this;
                // Blocks until the reset dialog closes; the typed number is passed in, but nothing
                // is read back into this window afterwards.
                forgetPasswordWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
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
        private async void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //处理用户登录信息
                await ProcessUserLoginInfo();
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
                //退出登录窗口
                this.Close();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        private void rbtnPassword_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // rbtnPassword is checked in XAML, so Checked fires during InitializeComponent
                // before later elements such as pwdInput exist; this guard skips that first call.
                if (pwdInput != null)
                {
                    //打开密码登录
                    txbPassword.IsEnabled = true;
                    // The two brushes differ only in alpha: E5 marks the active mode's label and
                    // 59 dims the inactive one.
                    txbPassword.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5FFFFFF"));
                    btnForgetPassword.IsEnabled = true;
                    pwdInput.IsEnabled = true;

                    //关闭验证码登录
                    txbVerifyCode.IsEnabled = false;
                    txbVerifyCode.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#59FFFFFF"));
                    txtVerifyCode.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// No null guard here, because this button starts unchecked and can only fire after the
        /// whole element tree is built.
        /// </summary>
        private void rbtnVerifyCode_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                //关闭密码登录
                txbPassword.IsEnabled = false;
                txbPassword.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#59FFFFFF"));
                btnForgetPassword.IsEnabled = false;
                pwdInput.IsEnabled = false;

                //打开验证码登录
                txbVerifyCode.IsEnabled = true;
                txbVerifyCode.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5FFFFFF"));
                txtVerifyCode.IsEnabled = true;
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }

        private void txtPhoneNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks the input handled, which drops it, whenever the typed chunk holds any
            // non-digit, so "5" gets through and "a" is discarded.
            e.Handled = new Regex(@"[^0-9]+").IsMatch(e.Text);
        }
        private void txtPhoneNumber_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Called with true on focus and false on blur, using the same text the XAML sets
                // as the box's initial Text.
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
        private void txtPassword_GotFocus(object sender, RoutedEventArgs e)
        {

        }
        private void txtPassword_LostFocus(object sender, RoutedEventArgs e)
        {

        }
        private void pwdInput_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // A PasswordBox has no Text to swap, so this overload gets the password string and
                // the overlaid txbHint block; IsHitTestVisible="False" on that block lets clicks
                // reach the box beneath it.
                UserInfoProcess.ExchangePrompt(pwdInput.Password, txbHint, "请输入密码", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        private void pwdInput_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(pwdInput.Password, txbHint, "请输入密码", false);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        private void pwdInput_PasswordChanged(object sender, RoutedEventArgs e)
        {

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
        #endregion 控件事件

        #region 私有方法
        /// <summary>
        /// Number from the constructor, copied into the text box by Init.
        /// </summary>
        private string m_strPhoneNumber = string.Empty;
        /// <summary>
        /// Country prefix, set to "86" by Init and copied into every request.
        /// </summary>
        private string m_strPrefix = string.Empty;
        /// <summary>
        /// Request objects kept across calls. GetVerifyCode sets phone and prefix on the SMS
        /// request, and ProcessUserLoginInfo adds the code. The SMS prefix is therefore set only
        /// after a code request has succeeded.
        /// </summary>
        private LoginPasswordInfo_Request m_requestLoginPasswordInfo = new LoginPasswordInfo_Request();
        private LoginSmsInfo_Request m_requestLoginSmsInfo = new LoginSmsInfo_Request();

        //初始化
        private void Init()
        {
            //设置前缀
            m_strPrefix = "86";
            //设置电话号码
            txtPhoneNumber.Text = m_strPhoneNumber;

            //开关打开
            if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
            {
                //文本框初始化
                txtPhoneNumber.Text = "13000000000";
                // With TestSwitchFlag on, these test values overwrite whatever number the
                // constructor supplied.
                pwdInput.Password = "YOUR_TEST_PASSWORD";
            }
        }

        //获取验证码
        private async Task GetVerifyCode()
        {
            // Built fresh per click; only the shared SMS login request keeps its values
            // afterwards.
            VerifyCodeInfo_Request requestVerifyCodeInfo = new VerifyCodeInfo_Request();  //用户验证码请求信息

            //设置参数
            requestVerifyCodeInfo.phone = txtPhoneNumber.Text.Trim();
            requestVerifyCodeInfo.prefix = m_strPrefix;

            //判断手机号码
            if (requestVerifyCodeInfo.phone.Trim() == string.Empty || requestVerifyCodeInfo.phone.Length != 11)
            {
                // Only the trimmed length is checked, so any 11-character value passes, while
                // "138" or the six-character placeholder is rejected.
                MessageBox.Show("请输入正确的手机号码！", "提示");
                txtPhoneNumber.Focus();
                return;
            }

            //发送请求
            VerifyCodeInfo verifyCodeInfo = await SmsVerifyCodeAPI.GetVerifyCode(Config_Common.Get_KeyValue("BaseURL") + "/sms/get-sms-code", requestVerifyCodeInfo);
            //判断返回状态
            if (verifyCodeInfo.status == Common.Enum_WebAPI.status.success.ToString())
            {
                //设置参数
                m_requestLoginSmsInfo.phone = txtPhoneNumber.Text.Trim();
                // Records the number and prefix the code went to; sign-in later overwrites phone
                // from the box but keeps this prefix.
                m_requestLoginSmsInfo.prefix = requestVerifyCodeInfo.prefix;
                MessageBox.Show("验证码已发送。", "提示");
                txtVerifyCode.Focus();
            }
            else
            {
                // Failure shows the server's message with "！" appended, and focus still moves to
                // the code box.
                MessageBox.Show(verifyCodeInfo.message + "！", "提示");
                txtVerifyCode.Focus();
            }
        }

        //处理用户登录信息
        private async Task ProcessUserLoginInfo()
        {
            //获取用户登录请求信息
            if (UserInfoProcess.ReplacePrompt(txtPhoneNumber, "请输入手机号") == string.Empty || txtPhoneNumber.Text.Trim().Length != 11)
            {
                // ReplacePrompt is used here so the placeholder text counts as empty; the
                // 11-character rule matches GetVerifyCode.
                MessageBox.Show("请输入正确的手机号码！", "提示");
                txtPhoneNumber.Focus();
                return;
            }

            //准备用户登录请求信息
            m_requestLoginPasswordInfo.phone = txtPhoneNumber.Text.Trim();
            // Both requests get the number, whichever mode is active, so switching modes does not
            // leave a stale phone.
            m_requestLoginSmsInfo.phone = txtPhoneNumber.Text.Trim();
            //密码
            if (rbtnPassword.IsChecked == true)
            {
                // Password mode needs at least six characters after trimming; no upper bound is
                // checked here.
                if (pwdInput.Password.Trim().Length < 6)
                {
                    MessageBox.Show("请输入密码！", "提示");
                    pwdInput.Focus();
                    return;
                }

                m_requestLoginPasswordInfo.password = pwdInput.Password.Trim();
                m_requestLoginPasswordInfo.prefix = m_strPrefix;
            }
            //验证码
            else if (rbtnVerifyCode.IsChecked == true)
            {
                // The code only has to be non-empty once the placeholder is discounted; its length
                // and digits are left to the server.
                if (UserInfoProcess.ReplacePrompt(txtVerifyCode, "请输入验证码") == string.Empty)
                {
                    MessageBox.Show("请输入验证码！", "提示");
                    txtVerifyCode.Focus();
                    return;
                }

                m_requestLoginSmsInfo.sms_code = txtVerifyCode.Text.Trim();
            }

            //发送用户登录请求
            LoginInfo loginInfo = new LoginInfo();

            //判断用户登录模式
            //账号密码登录
            if (rbtnPassword.IsChecked == true)
            {
                // Each mode posts its own request object to its own path under BaseURL.
                loginInfo = await LoginInfoAPI.LoginPassword(Config_Common.Get_KeyValue("BaseURL") + "/user/login-password", m_requestLoginPasswordInfo);
            }
            //账号验证码登录
            else if (rbtnVerifyCode.IsChecked == true)
            {
                loginInfo = await LoginInfoAPI.LoginSMS(Config_Common.Get_KeyValue("BaseURL") + "/user/sms-code-login", m_requestLoginSmsInfo);
            }

            //判断登录是否成功
            if (loginInfo.status == UtilityUI.Common.Enum_WebAPI.status.success.ToString())
            {
                //获取用户信息
                UserInfo_Request user = new UserInfo_Request();
                // The access token from the login response authorises the profile request and is
                // stored alongside the profile afterwards.
                user.access_token = loginInfo.data.access_token;
                UserInfo userInfo = await UserInfoAPI.GetUserInfo(Config_Common.Get_KeyValue("BaseURL") + "/user/info", user);

                //判断返回状态
                if (userInfo.status == UtilityUI.Common.Enum_WebAPI.status.success.ToString())
                {
                    //设置全部用户信息
                    ReflectProcess.SettingFullUserInfo(userInfo.data, loginInfo.data.access_token);

                    //隐藏登录窗口
                    this.Close();
                    // Close has already run loginWindow_Closed, which set this opacity; the main
                    // window is then asked to reload from the stored user info.
                    g_wpfMainWindow.Opacity = 1;
                    //加载登录信息
                    g_wpfMainWindow.LoadLoginInfo();
                }
                else
                {
                    // The profile fetch failed after a successful login; the window stays open and
                    // nothing is stored.
                    MessageBox.Show(userInfo.message + "！", "提示");
                }
            }
            else
            {
                // A rejected login keeps the dialog open with its inputs intact for another try.
                MessageBox.Show(loginInfo.message + "！", "提示");
            }
        }
        #endregion 私有方法
    }
}
