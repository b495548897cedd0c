/*
 * Confirmation window whose parameterless constructor fills its labels and buttons with localized
 * text. OK sets DialogResult to true before closing, and the other button just closes, so
 * ShowDialog returns false for it.
 */
using System.Windows;

namespace DeviceUI.Control
{
    /// <summary>
    /// Interaction logic for Msg.xaml
    /// </summary>
    public partial class Msg : Window
    {
        public Msg()
        {
            InitializeComponent();
            lb_ConfigOutputTip.Text = Internationalization.FindString("Utility.Profile.Import");
            lb_OutputMsg.Text = Internationalization.FindString("Utility.Profile.ImportTitile");
            btnCancel.Content = Internationalization.FindString("Utility.Main.Cancel");
            btnOK.Content = Internationalization.FindString("Utility.Main.Apply");
        }
        public Msg(string Txt)
        {
            InitializeComponent();
        }

        void btnNG_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult before Close is what lets a caller of ShowDialog tell OK apart
            // from the close handler above.
            this.DialogResult = true;
            this.Close();
        }

    }
}
