/*
 * Bindable view of the update settings. Cur_Version and No_check_version raise PropertyChanged on
 * every set, so two-way bindings stay in step.
 */
using System.ComponentModel;

namespace UtilityUI.Class
{
    public class UpdateSetting : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }




        /// <summary>
        /// Cur_FullVersion and URL are plain fields, so they raise no notices, and WPF bindings
        /// cannot use them because bindings need properties.
        /// </summary>
        public string Cur_FullVersion;
        private string cur_Version;
        public string Cur_Version { set { this.cur_Version = value; this.OnPropertyChanged("Cur_Version"); } get { return this.cur_Version; } }
        private bool no_check_version;
        public bool No_check_version { set { this.no_check_version = value; this.OnPropertyChanged("No_check_version"); } get { return this.no_check_version; } }

        public string URL;
    }

}
