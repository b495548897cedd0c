/*
 * A modal confirmation dialog. The one-argument constructor shows the given text with a localized
 * OK caption, and OK sets DialogResult to true so ShowDialog returns true.
 */
using System.Windows;

namespace DeviceUI.Control
{
    /// <summary>
    /// MsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBox : Window
    {
        public MsgBox()
        {
            InitializeComponent();
        }
        public MsgBox( string st2 )
        {
            InitializeComponent();
            // If the resource key is missing, FindString returns the key text itself, which then
            // becomes the caption.
            btnOK.Content = MacroUI.Internationalization.FindString("Utility.SwUpdate.OK");
            str2.Text = st2;
        }
        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false.
        /// </summary>
        private void btnNG_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
