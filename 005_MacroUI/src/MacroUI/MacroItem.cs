/*
 * A bindable model of one step in a macro's action list. Setting ItemAction to KeyDown, KeyUp or
 * Delay also sets Edit, Del and ImagePath. Edit becomes visible only for Delay, and Del only for
 * the two key actions, each with its own icon. Every property assignment raises PropertyChanged.
 */
using System.ComponentModel;
using System.Windows;

namespace MacroUI
{
    public class MacroItem : INotifyPropertyChanged
    {

        /// <summary>
        /// KeyCode
        /// </summary>
        public byte KeyCode;

        /// <summary>
        /// 列表ID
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

        private Visibility del;
        public Visibility Del
        {
            get
            {
                return this.del;
            }
            set
            {
                this.del = value;
                OnPropertyChanged("Del");
            }
        }

        private string imagePath;
        public string ImagePath
        {
            get
            {
                return this.imagePath;
            }
            set
            {
                this.imagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }

        private string itemType;
        public string ItemType
        {
            get
            {
                return this.itemType;
            }
            set
            {
                this.itemType = value;
                OnPropertyChanged("ItemType");//每次更新该字段之后，会通知页面刷新
            }
        }

        private string itemTxt;
        public string ItemTxt
        {
            get
            {
                return this.itemTxt;
            }
            set
            {
                this.itemTxt = value;
                OnPropertyChanged("ItemTxt");
            }
        }

        private string itemAction;
        public string ItemAction
        {
            get
            {
                return this.itemAction;
            }
            set
            {
                this.itemAction = value;
                // Any other value, including null, leaves Edit, Del and ImagePath as they were,
                // and only the action text changes.
                switch (value)
                {
                    case "KeyDown":
                        // These assignments raise their own change events before ItemAction's, so
                        // listeners see the visibility and icon updates first.
                        Edit = Visibility.Collapsed;
                        Del = Visibility.Visible;
                        // Pack URI into the MacroUI assembly's resources; renaming the assembly or
                        // moving the images breaks these paths.
                        ImagePath = "/MacroUI;component/Resources/Images/DeviceUI/icon_011_pre.png";
                        break;
                    case "KeyUp":
                        Edit = Visibility.Collapsed;
                        Del = Visibility.Visible;
                        ImagePath = "/MacroUI;component/Resources/Images/DeviceUI/icon_012_pre.png";
                        break;
                    case "Delay":
                        Edit = Visibility.Visible;
                        Del = Visibility.Collapsed;
                        ImagePath = "/MacroUI;component/Resources/Images/DeviceUI/icon_009_pre.png";
                        break;
                }
                OnPropertyChanged("ItemAction");//每次更新该字段之后，会通知页面刷新
            }
        }

        private int delay;
        public int Delay
        {
            get
            {
                return delay;
            }
            set
            {
                this.delay = value;
                OnPropertyChanged("Delay");//每次更新该字段之后，会通知页面刷新
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
