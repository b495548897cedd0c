/*
 * Message window that shows text supplied by the caller under a localized OK button. OK closes it
 * with a true dialog result, and the other handler closes it with none.
 */
using System.Windows;

namespace DeviceUI.Control
{
    /// <summary>
    /// Interaction logic for MsgBox.xaml
    /// </summary>
    public partial class MsgBox : Window
    {
        public MsgBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// str2 shows the caller's text. The parameterless constructor sets neither this text nor
        /// the localized button caption.
        /// </summary>
        public MsgBox(string st2)
        {
            InitializeComponent();
            btnOK.Content = Internationalization.FindString("Utility.SwUpdate.OK");
            str2.Text = st2;
        }

        void btnNG_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

    }
}
