/*
 * Runs a modal password-reset dialog opened from LoginWindow: the user requests an SMS code for a
 * mobile number, then submits that code with a new password to the web service. Init runs on
 * Loaded, fills in the number passed from the sign-in window and dims that window through
 * g_wpfLoginWindow. Exit runs on Closed and restores it, so the opener must set g_wpfLoginWindow
 * before ShowDialog. GetVerifyCode and ProcessChangePasswordInfo share
 * m_requestChangePasswordInfo, and handler exceptions are shown only when TestSwitchFlag is
 * "True".
 */
using System;
using System.CodeDom;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.Common.WebAPI_Access;
using UtilityUI.DTO;

namespace UtilityUI.Views
{
    /// <summary>
    /// ForgetPasswordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ForgetPasswordWindow : Window, IWpfWindowAction
    {
        //登录窗口
        public LoginWindow g_wpfLoginWindow;

        public ForgetPasswordWindow()
        {
            InitializeComponent();
        }
        //strPhoneNumber:电话号码
        public ForgetPasswordWindow(string strPhoneNumber)
        {
            InitializeComponent();
            // Held until Init copies it into the phone box on Loaded.
            m_strPhoneNumber = strPhoneNumber;
        }

        #region 控件事件
        private void forgetPasswordWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Init reads g_wpfLoginWindow, so a window opened without that field set throws
                // here and the catch handles it.
                Init();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        private void forgetPasswordWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                // Runs after every close, whether by the close button or after a successful
                // change.
                Exit();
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
        private async void btnChangePassword_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //处理修改密码信息
                await ProcessChangePasswordInfo();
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
                //退出修改密码窗口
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
                // Same placeholder text as the XAML, so the swap only affects that exact prompt.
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
        private void pwdChange_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The hint text must match both the XAML and Init so the overlay swaps
                // consistently.
                UserInfoProcess.ExchangePrompt(pwdChange.Password, txbHint_Change, "请修改密码，6-20位", true);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        private void pwdChange_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                UserInfoProcess.ExchangePrompt(pwdChange.Password, txbHint_Change, "请修改密码，6-20位", false);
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
            //设置电话号码
            txtPhoneNumber.Text = m_strPhoneNumber;
            // Forces opaque white text for the prefilled number, even when that number is empty.
            txtPhoneNumber.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
            //控件初始化
            txtVerifyCode.Text = "请输入验证码";
            // Resets the code box and password hint to the same prompt texts that the focus
            // handlers pass to ExchangePrompt.
            txbHint_Change.Text = "请修改密码，6-20位";

            //登录窗口变暗
            g_wpfLoginWindow.Opacity = 0.5;
        }
        //退出
        public void Exit()
        {
            //登录窗口恢复
            g_wpfLoginWindow.Opacity = 1;
        }
        #endregion 对外方法

        #region 私有方法
        private string m_strPhoneNumber = string.Empty;   //电话号码
        private string m_strPrefix = string.Empty;        //前缀

        /// <summary>
        /// Filled in stages. Phone and prefix are set after a code is sent; phone again, then code
        /// and password, on submit. Prefix is set only by a successful code request.
        /// </summary>
        private ChangePasswordInfo_Request m_requestChangePasswordInfo = new ChangePasswordInfo_Request();  //修改密码请求信息

        //获取验证码
        private async Task GetVerifyCode()
        {
            // Same 11-character check as the sign-in dialog, but it posts to the change-password
            // code path.
            VerifyCodeInfo_Request requestVerifyCodeInfo = new VerifyCodeInfo_Request();  //用户验证码请求信息

            //设置参数
            requestVerifyCodeInfo.phone = txtPhoneNumber.Text.Trim();
            requestVerifyCodeInfo.prefix = m_strPrefix;

            //判断手机号码
            if (requestVerifyCodeInfo.phone.Trim() == string.Empty || requestVerifyCodeInfo.phone.Length != 11)
            {
                MessageBox.Show("请输入正确的手机号码！", "提示");
                txtPhoneNumber.Focus();
                return;
            }

            //发送请求
            VerifyCodeInfo verifyCodeInfo = await SmsVerifyCodeAPI.GetVerifyCode(Config_Common.Get_KeyValue("BaseURL") + "/sms/get-change-password-sms-code", requestVerifyCodeInfo);
            //判断返回状态
            if (verifyCodeInfo.status == UtilityUI.Common.Enum_WebAPI.status.success.ToString())
            {
                // Records where the code went so the later change request carries the same prefix.
                m_requestChangePasswordInfo.phone = txtPhoneNumber.Text.Trim();  //设置参数
                m_requestChangePasswordInfo.prefix = requestVerifyCodeInfo.prefix;

                MessageBox.Show("验证码已发送。", "提示");
                txtVerifyCode.Focus();
            }
            else
            {
                // Unlike the sign-in dialog, the server message is shown as is, without an
                // appended mark.
                MessageBox.Show(verifyCodeInfo.message, "提示");
                txtVerifyCode.Focus();
            }
        }

        //处理修改密码信息
        private async Task ProcessChangePasswordInfo()
        {
            //判断手机号码
            if (UserInfoProcess.ReplacePrompt(txtPhoneNumber, "请输入手机号") == string.Empty || txtPhoneNumber.Text.Trim().Length != 11)
            {
                // ReplacePrompt discounts the placeholder; then the trimmed text must be exactly
                // 11 characters.
                MessageBox.Show("请输入正确的手机号码！", "提示");
                txtPhoneNumber.Focus();
                return;
            }

            //准备修改密码请求信息
            m_requestChangePasswordInfo.phone = txtPhoneNumber.Text.Trim();
            // The checks run in order (number, code, password) and stop at the first failure,
            // focusing that field.
            if (UserInfoProcess.ReplacePrompt(txtVerifyCode, "请输入验证码") == string.Empty)
            {
                MessageBox.Show("请输入验证码！", "提示");
                txtVerifyCode.Focus();
                return;
            }

            m_requestChangePasswordInfo.sms_code = txtVerifyCode.Text.Trim();
            // Only the six-character minimum after trimming is enforced here.
            if (pwdChange.Password.Trim().Length < 6)
            {
                MessageBox.Show("请输入正确的密码！", "提示");
                pwdChange.Focus();
                return;
            }

            // The trimmed value is sent, so leading or trailing spaces typed in the box are not
            // part of the new password.
            m_requestChangePasswordInfo.password = pwdChange.Password.Trim();

            //发送修改密码请求
            LoginInfo loginInfo = await ChangePasswordAPI.ChangePassword(Config_Common.Get_KeyValue("BaseURL") + "/user/change_password", m_requestChangePasswordInfo);

            //判断修改密码是否成功
            if (loginInfo.status == Common.Enum_WebAPI.status.success.ToString())
            {
                // Closing runs Exit through the Closed handler, which undims the sign-in window;
                // the new password is not copied back into it.
                MessageBox.Show("修改密码成功。", "提示");
                this.Close();
            }
            else
            {
                // On failure the dialog stays open with its inputs kept, so the user can correct
                // them and resubmit.
                MessageBox.Show(loginInfo.message, "提示");
            }
        }
        #endregion 私有方法
    }
}
