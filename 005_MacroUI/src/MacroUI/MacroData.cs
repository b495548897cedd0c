/*
 * A bindable row model for one macro in a list. Edit, Name and ID raise PropertyChanged on every
 * assignment, even when the value is unchanged, so bound controls always refresh.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace MacroUI
{
    public class MacroData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private Visibility edit;
        public Visibility Edit 
        { 
            get 
            {
                return this.edit;
            }
            set 
            {
                this.edit = value;
                OnPropertyChanged("Edit");
            } 
        }

        private string name;
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// MacroSDK fills this from the numeric text in MacroID.
        /// </summary>
        private int iD;
        public int ID
        {
            get
            {
                return this.iD;
            }
            set
            {
                this.iD = value;
                OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// MacroID is a property so the name's Tag and the delete button's Content can bind to it;
        /// MacroItemList is a plain field whose changes raise no notification.
        /// </summary>
        public string MacroID { get; set; }

        public ObservableCollection<MacroItem> MacroItemList;
    }
}
