/*
 * Shows a dialog that renames one profile. The constructors store the device ID, the current name
 * and the shared profile list, and look up the list entry whose ConventName matches that name.
 * When the user clicks Modify, the outcome depends on the new name. If it is unchanged, the window
 * just closes. If another entry already uses it, a localized message is shown. Otherwise
 * Device_SDK.SetProfileName is called, and only when it returns true are the optional combo box,
 * the entry's ConventName and Name updated and the window closed. Window_Loaded fills the
 * localized captions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DeviceUI.SDK;
using DeviceUI.Control;



namespace DeviceUI.Function
{
    /// <summary>
    /// EditProfileName.xaml 的互動邏輯
    /// </summary>
    public partial class EditProfileName : Window
    {
        /// <summary>
        /// Name at the moment the dialog opened; it is the key for the device call, the list lookup
        /// and the no-change check.
        /// </summary>
        public String oldName;
        public string ID;
        /// <summary>
        /// Set only by the four-argument constructor; stays null otherwise, which btnEdit_Click
        /// checks before touching it.
        /// </summary>
        public ComboBox combom;
        public ObservableCollection<ProfileName> nProfileList;
        public ProfileName GetProfile;

        public EditProfileName()
        {
            InitializeComponent();
        }

        public EditProfileName(string mID, string name, ObservableCollection<ProfileName> ProfileList)
        {
            InitializeComponent();
            ID = mID;
            nProfileList = ProfileList;
            profile.Text = name;
            oldName = name;
            // Holds the first entry whose ConventName equals the given name, or null if none
            // matches; btnEdit_Click writes the new name into it after a successful rename.
            GetProfile = nProfileList.ToList().Find(p => p.ConventName == oldName);
        }

        public EditProfileName(ComboBox combo, string mID, string name, ObservableCollection<ProfileName> ProfileList)
        {
            InitializeComponent();
            combom = combo;
            ID = mID;
            nProfileList = ProfileList;
            profile.Text = name;
            oldName = name;
            GetProfile = nProfileList.ToList().Find(p => p.ConventName == oldName);
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (profile.Text.ToString() == oldName)
            {
                this.Close();
                return;
            }
            // Exact, case-sensitive comparison against every entry's ConventName, so "Game" and
            // "game" count as different names.
            if (!nProfileList.ToList().Exists(p => p.ConventName == profile.Text.ToString()))
            {
                // If the device call returns false, nothing is updated and the window stays open
                // without a message.
                if (Device_SDK.SetProfileName(ID, oldName, profile.Text.ToString()))
                {
                    // The combo box is changed only while it still shows the old name, so a
                    // different current selection is left alone.
                    if (combom != null && combom.Text == oldName)
                    { combom.Text = profile.Text; }
                    GetProfile.ConventName = profile.Text;
                    GetProfile.Name = profile.Text;
                    this.Close();
                }
            }
            else
            {
                MsgBox msg = new MsgBox(Internationalization.FindString("Utility.Macro.ExistsEx"));
                msg.ShowDialog();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                #region StaticString
                // A failed lookup is swallowed by the empty catch, so the controls keep whatever
                // captions the XAML gave them.
                lbprofile.Text = Internationalization.FindString("Utility.Profile.ReName");
                btnCancel.Content = Internationalization.FindString("Utility.SwUpdate.Cancel");
                btnEdit.Content = Internationalization.FindString("Utility.Profile.Modify");

                #endregion
            }
            catch (Exception)
            {
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
