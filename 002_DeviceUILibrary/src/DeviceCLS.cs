/*
 * Bindable model of one device for WPF, where most setters store the value and raise
 * PropertyChanged with the property's name so bound views refresh. Two setters do more.
 * DisableDevice also recolors Backgrounds, and DEVICE_ICON loads ICON from the workspace path,
 * which must therefore be set first. Auto-properties such as ConnectModel and the firmware fields
 * raise no notification. DongleFlag is static and holds one value for all devices.
 * JsonHelper.JObjectToDeviceCLS fills the DEVICE_* properties from parsed JSON.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UNI.AppCommon5;
using UtilityUI.Common;
using System.Resources;

namespace DeviceUILibrary
{
    /// <summary>
    /// DeviceCLS Class
    /// </summary>
    public class DeviceCLS : INotifyPropertyChanged
    {
        #region Property Interaction
        /// <summary>
        /// 属性变化Event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变化Event
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised. The name passed must
            // match the property name exactly, or the binding will not refresh.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Plain auto-property, so changes are not announced to bindings.
        /// </summary>
        public bool TestDeviceUIFlag { get; set; } //20200330 Add,Test for Device

        #region Property ICON
        private System.Windows.Media.SolidColorBrush background;
        /// <summary>
        /// Written by the DisableDevice setter; each write raises a Backgrounds notification.
        /// </summary>
        public System.Windows.Media.SolidColorBrush Backgrounds
        {
            get { return background; }
            set
            {
                background = value;
                OnPropertyChanged("Backgrounds");
            }
        }

        private string dEVICEVERSION;
        public string DEVICEVERSION
        {
            get { return dEVICEVERSION; }
            set
            {
                dEVICEVERSION = value;
                OnPropertyChanged("DEVICEVERSION");
            }
        }

        private string iconBtnText;
        public string IconBtnText
        {
            get { return iconBtnText; }
            set
            {
                iconBtnText = value;
                OnPropertyChanged("IconBtnText");
            }
        }
        #endregion

        #region Property DisableDevice 20191202
        private bool disableDevice;
        public bool DisableDevice
        {
            get { return disableDevice; }
            set
            {
                disableDevice = value;
                // true paints a grey brush parsed from the hex string, and false a black one. One
                // assignment therefore raises Backgrounds first and then DisableDevice.
                if (disableDevice)
                {
                    Backgrounds = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#b5b4b4"));
                }
                else
                {
                    Backgrounds = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }
                OnPropertyChanged("DisableDevice");
            }
        }
        #endregion

        #region Property DEVICENUMBERID 20200109
        private int dEVICENUMBERID;
        public int DEVICENUMBERID
        {
            get { return dEVICENUMBERID; }
            set
            {
                dEVICENUMBERID = value;
                OnPropertyChanged("DEVICENUMBERID");
            }
        }
        #endregion

        #region Property DEVICE_ARRIVAL JSON
        private int dEVICE_ARRIVAL;
        /// <summary>
        /// Arrival flag; JObjectToDeviceCLS fills it with Convert.ToInt16, so a missing key gives
        /// 0.
        /// </summary>
        public int DEVICE_ARRIVAL
        {
            get { return dEVICE_ARRIVAL; }
            set
            {
                dEVICE_ARRIVAL = value;
                OnPropertyChanged("DEVICE_ARRIVAL");
            }
        }
        #endregion

        #region Property DEVICE_ID JSON
        private string dEVICE_ID;
        public string DEVICE_ID
        {
            get { return dEVICE_ID; }
            set
            {
                dEVICE_ID = value;
                OnPropertyChanged("DEVICE_ID");
            }
        }
        #endregion

        #region Property DEVICE_WORKSAPCE_PATH JSON
        private string dEVICE_WORKSAPCE_PATH;
        public string DEVICE_WORKSAPCE_PATH
        {
            get { return dEVICE_WORKSAPCE_PATH; }
            set
            {
                dEVICE_WORKSAPCE_PATH = value;
                OnPropertyChanged("DEVICE_WORKSAPCE_PATH");
            }
        }
        #endregion

        #region Property DEVICE_ICON
        private string dEVICE_ICON;

        public string DEVICE_ICON
        {
            get { return dEVICE_ICON; }
            set
            {
                dEVICE_ICON = value;
                // Joins DEVICE_WORKSAPCE_PATH and the file name with //. For example,
                // C:\ProgramData\App\Mouse with icon.png gives C:\ProgramData\App\Mouse//icon.png.
                // If the workspace path is still null, the path is just //icon.png.
                string path = DEVICE_WORKSAPCE_PATH + @"//" + dEVICE_ICON;
                // RelativeOrAbsolute accepts either form. If the Uri constructor throws, the field
                // already holds the new name while ICON keeps the old image, and no DEVICE_ICON
                // notification is raised.
                ICON = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
                OnPropertyChanged("DEVICE_ICON");
            }
        }

        public string DeviceImagePath { get; set; }

        /// <summary>
        /// Public backing field of ICON: writing it directly skips the notification.
        /// </summary>
        public System.Windows.Media.ImageSource icon;
        public System.Windows.Media.ImageSource ICON
        {
            get { return icon; }
            set
            {
                icon = value;
                OnPropertyChanged("ICON");
            }
        }

        /// <summary>
        /// Public backing field of ICON2, with the same bypass as icon.
        /// </summary>
        public System.Windows.Media.ImageSource icon2;
        public System.Windows.Media.ImageSource ICON2
        {
            get { return icon2; }
            set
            {
                icon2 = value;
                OnPropertyChanged("ICON2");
            }
        }

        private System.Windows.Media.ImageSource batteryIcon;
        public System.Windows.Media.ImageSource BatteryIcon
        {
            get { return batteryIcon; }
            set
            {
                batteryIcon = value;
                OnPropertyChanged("BatteryIcon");
            }
        }
        #endregion

        #region Property DEVICE_UI JSON
        private string dEVICE_UI;
        public string DEVICE_UI
        {
            get { return dEVICE_UI; }
            set
            {
                dEVICE_UI = value;
                OnPropertyChanged("DEVICE_UI");
            }
        }
        #endregion

        #region Property DEVICE_NAME JSON
        private string dEVICE_NAME;
        public string DEVICE_NAME
        {
            get { return dEVICE_NAME; }
            set
            {
                try
                {
                    dEVICE_NAME = value;
                    OnPropertyChanged("DEVICE_NAME");
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        #endregion

        #region Property DEVICE_ENABLE JSON
        private string dEVICE_ENABLE;
        public string DEVICE_ENABLE
        {
            get { return dEVICE_ENABLE; }
            set
            {
                dEVICE_ENABLE = value;
                OnPropertyChanged("DEVICE_ENABLE");
            }
        }
        #endregion

        #region Property DEVICE_DAEMON JSON
        private string dEVICE_DAEMON;
        public string DEVICE_DAEMON
        {
            get { return dEVICE_DAEMON; }
            set
            {
                try
                {
                    dEVICE_DAEMON = value;
                    OnPropertyChanged("DEVICE_DAEMON");
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        #endregion

        #region Property ConnectModel
        public string ConnectModel { get; set; }
        #endregion

        #region Property DongleFlag
        /// <summary>
        /// Static, so one flag serves the whole process; it raises no notification.
        /// </summary>
        public static Boolean DongleFlag { get; set; }
        #endregion

        #region Property FWversion
        /// <summary>
        /// FWversion, USBexe, OTAexe and BLEexe are plain auto-properties whose changes bindings do
        /// not see. They share the key names of the string built by DeviceInfoProcess.
        /// </summary>
        public string FWversion { get; set; }
        #endregion

        #region Property USBexe
        public string USBexe { get; set; }
        #endregion

        #region Property OTAexe
        public string OTAexe { get; set; }
        #endregion

        #region Property BLEexe
        public string BLEexe { get; set; }
        #endregion
    }//end DeviceCLS Class
}//end DeviceUILibrary Namespace
