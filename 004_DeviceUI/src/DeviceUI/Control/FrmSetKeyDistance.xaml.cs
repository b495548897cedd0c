/*
 * Window whose code-behind only loads its XAML layout and adds no behaviour of its own.
 */
using System.Windows;

namespace DeviceUI.Control
{
    /// <summary>
    /// FrmSetKeyDistance.xaml 的互動邏輯
    /// </summary>
    public partial class FrmSetKeyDistance : Window
    {
        public FrmSetKeyDistance()
        {
            InitializeComponent();
        }
    }
}
