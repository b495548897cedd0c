/*
 * Binding source for update settings. Cur_Version and No_check_version raise PropertyChanged on
 * each set, so bound WPF controls refresh. Cur_FullVersion and URL are plain fields that raise
 * nothing and cannot serve as binding paths.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace UtilityUI
{
    public class UpdateSetting: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscriber the notification is a no-op.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
        private string cur_Version;
        public string Cur_FullVersion;
        private bool no_check_version;
        public string URL;
        public string Cur_Version
        {
            get => cur_Version;
            set
            {
                // The notification fires even when the new value equals the old one.
                cur_Version = value;
                this.OnPropertyChanged("Cur_Version");
            }
        }
        public bool  No_check_version
        {
            get => no_check_version;
            set
            {
                no_check_version = value;
                this.OnPropertyChanged("No_check_version");
            }
        }

    }

}
