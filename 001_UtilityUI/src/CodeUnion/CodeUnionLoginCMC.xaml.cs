/*
 * 代码联合登录视图（已登录）：显示 FullUserInfo 中的用户信息和用户的产品，
 * 点击产品打开产品详情，退出登录时清除用户信息并回到初始视图。
 * 此视图在登录前就已创建，所以每次加载（Loaded）时重新读取用户信息。
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UNI.AppCommon5;
using UtilityUI.Common;
using UtilityUI.DTO;

namespace UtilityUI.CodeUnion
{
    /// <summary>
    /// CodeUnionLoginCMC.xaml 的交互逻辑
    /// </summary>
    public partial class CodeUnionLoginCMC : UserControl
    {
        public CodeUnionLoginCMC()
        {
            InitializeComponent();
        }

        #region 控件事件
        /// <summary>
        /// Loaded fires again each time this control is put back into a visual tree. Each switch
        /// back to this view therefore shows the current FullUserInfo, not the values from when it
        /// was built.
        /// </summary>
        private void codeUnionLoginCMC_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //加载用户信息
                LoadUserInfo();
            }
            catch (Exception ex)
            {
                // The exception is shown only when TestSwitchFlag is exactly "True"; otherwise the
                // view stays as it was.
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Expects the clicked button's Tag to hold that item's OwnProduct_Model. Any other sender
        /// or Tag type makes the cast throw into the catch below, and no detail view opens.
        /// </summary>
        private void btnOwnProduct_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //打开产品详情
                GetMainWindow().LoadOwnProductDetailInfo((OwnProduct_Model)((Button)sender).Tag);
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Resets all five FullUserInfo properties, with user_id back to 0, before LoadInitInfo
        /// runs. That way the login state is already cleared when the initial view takes over.
        /// </summary>
        private void btnLogout_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //清除用户信息
                FullUserInfo.user_id = 0;
                FullUserInfo.phone = null;
                FullUserInfo.nickname = null;
                FullUserInfo.own_products = null;
                FullUserInfo.access_token = null;

                //加载初始视图
                GetMainWindow().LoadInitInfo();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        #endregion 控件事件

        #region 私有方法
        //加载用户信息
        private void LoadUserInfo()
        {
            //用户信息
            txbNickname.Text = FullUserInfo.nickname;
            // A null phone shows just the label "手机号：", because string concatenation treats null
            // as empty.
            txbPhoneNumber.Text = "手机号：" + FullUserInfo.phone;

            //用户的产品
            icOwnProduct.ItemsSource = FullUserInfo.own_products;
            // Shows the no-product text for a null list as well as an empty one. For example,
            // Count 0 gives Visible and Count 2 gives Collapsed.
            txbNoProduct.Visibility = (FullUserInfo.own_products == null || FullUserInfo.own_products.Count == 0) ? Visibility.Visible : Visibility.Collapsed;
        }

        //获取主窗口
        private MainWindow GetMainWindow()
        {
            // Same lookup as in the initial view: the hosting window first, then the application's
            // main window, and null if neither is a MainWindow.
            return (Window.GetWindow(this) as MainWindow) ?? (Application.Current.MainWindow as MainWindow);
        }
        #endregion 私有方法
    }
}
