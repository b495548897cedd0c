/*
 * 产品详情视图：显示用户一个产品的信息，返回时回到代码联合登录视图。
 * 主窗口创建后设置 g_wpfMainWindow，Init 在 Loaded 时填入产品信息。
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UNI.AppCommon5;
using UtilityUI.DTO;

namespace UtilityUI.CodeUnion
{
    /// <summary>
    /// OwnProductDetailCMC.xaml 的交互逻辑
    /// </summary>
    public partial class OwnProductDetailCMC : UserControl
    {
        //主窗口
        public MainWindow g_wpfMainWindow;

        //modelOwnProduct:产品信息
        public OwnProductDetailCMC(OwnProduct_Model modelOwnProduct)
        {
            InitializeComponent();
            // The model is kept until Loaded, because the text blocks are filled in Init. A null
            // model makes Init throw there, and the catch hides that unless TestSwitchFlag is
            // "True".
            m_modelOwnProduct = modelOwnProduct;
        }

        #region 控件事件
        private void ownProductDetailCMC_Loaded(object sender, RoutedEventArgs e)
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
        /// Relies on the public g_wpfMainWindow field being set by whoever creates this view. If it
        /// is left null, the click throws and the catch swallows it, so the view stays on screen.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //返回代码联合登录视图
                g_wpfMainWindow.LoadLoginInfo_Refresh();
            }
            catch (Exception ex)
            {
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True") MessageBox.Show(ex.ToString());
            }
        }
        #endregion 控件事件

        #region 私有方法
        /// <summary>
        /// Assigned once in the constructor and read only by Init.
        /// </summary>
        private OwnProduct_Model m_modelOwnProduct = null;   //产品信息

        //初始化
        private void Init()
        {
            //设置产品信息
            txbProductName.Text = m_modelOwnProduct.product_name;
            // Values are shown as the API returned them. bind_time is a plain string, so no date
            // formatting happens here.
            txbProductID.Text = m_modelOwnProduct.product_id;
            txbSerialNumber.Text = m_modelOwnProduct.serial_number;
            txbBindTime.Text = m_modelOwnProduct.bind_time;
        }
        #endregion 私有方法
    }
}
