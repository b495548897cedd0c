/*
 * Holds one bindable row of a WPF device list. Setting EventType picks the row's layout: it sets
 * the LabData/LabEnd visibility pair, the text and the image paths, then derives IconPaired from
 * Paired. Every setter except Paired raises PropertyChanged so a bound view redraws. The image
 * setters skip that notice when given null.
 */
using System.ComponentModel;

namespace GalreLin
{

    public class LayerItem : INotifyPropertyChanged
    {
        #region
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        private System.Windows.Visibility labData;
        public System.Windows.Visibility LabData
        {
            set { this.labData = value; this.OnPropertyChanged("LabData"); }
            get { return this.labData; }
        }

        private System.Windows.Visibility labEnd;
        public System.Windows.Visibility LabEnd
        {
            set { this.labEnd = value; this.OnPropertyChanged("LabEnd"); }
            get { return this.labEnd; }
        }
      
        /// <summary>
        /// Paired raises no change notice and is read only by setPairedIcon. Set it before
        /// EventType, because changing it afterwards leaves IconPaired stale until EventType is set
        /// again.
        /// </summary>
        private bool paired;
        public bool Paired
        {

            set { this.paired = value; }
            get { return this.paired; }
        }

        private int eventType;
        public int EventType
        {
          
            // The setter first resets to the data layout (LabData visible, LabEnd hidden). Any
            // value outside 0 to 3 keeps that layout but leaves Content and the image paths as
            // they were.
            set
            {
                eventType = value;
                LabData = System.Windows.Visibility.Visible;
                LabEnd = System.Windows.Visibility.Hidden;
                switch (eventType)
                {
                    // Type 0 is the summary row: it clears Paired and shows LabEnd instead of
                    // LabData, so IconPaired always ends up as Icon.png here.
                    case 0:
                        Paired = false;                  
                        LabData = System.Windows.Visibility.Hidden;
                        LabEnd = System.Windows.Visibility.Visible;
                        this.Content = "You have 3 paired devices";
                        this.ImgPath = "/Resources/Key.png";
                        this.Icon = "/Resources/Icon.png";
                        setPairedIcon();

                        break;
                   
                    // Types 1 to 3 differ only in ImgPath (Mouse, KeyMouse, Key). They keep the
                    // current Paired value when choosing the paired icon.
                    case 1:
                        LabData = System.Windows.Visibility.Visible;
                        LabEnd = System.Windows.Visibility.Hidden;
                        this.Content = "Device Name";
                        this.ImgPath = "/Resources/Mouse.png";
                        this.Icon = "/Resources/Icon.png";
                        setPairedIcon();
                        break;
                    case 2:
                        LabData = System.Windows.Visibility.Visible;
                        LabEnd = System.Windows.Visibility.Hidden;
                        this.Content = "Device Name";
                        this.ImgPath = "/Resources/KeyMouse.png";
                        this.Icon = "/Resources/Icon.png";
                        setPairedIcon();
                        break;
                    case 3:
                        LabData = System.Windows.Visibility.Visible;
                        LabEnd = System.Windows.Visibility.Hidden;
                        this.Content = "Device Name";
                        this.ImgPath = "/Resources/Key.png";
                        this.Icon = "/Resources/Icon.png";
                        setPairedIcon();
                        break;
                    default:
                        break;
                }
               
            }
            get { return this.eventType; }
        }
        /// <summary>
        /// Maps Paired to an icon: true gives Icon2.png and false gives Icon.png.
        /// </summary>
        private void setPairedIcon()
        {
            if (this.Paired)
            {
                this.IconPaired = "/Resources/Icon2.png";
            }
            else
            {
                this.IconPaired = "/Resources/Icon.png";
            }
        }
      
        private string content;
        public string Content
        {
            set { this.content = value; this.OnPropertyChanged("Content"); }
            get { return this.content; }
        }
        private string iconPaired;
        public string IconPaired
        {
            set
            { 
                this.iconPaired = value;
                // A null value is still stored but raises no notice, so a bound view keeps showing
                // the previous image until a non-null path is set.
                if (this.iconPaired != null)
                {
                    this.OnPropertyChanged("IconPaired");
                }
            }
            get { return this.iconPaired; }
        }

        private string icon;
        public string Icon
        {
            set
            {
                this.icon = value;
                if (this.icon != null)
                {
                    this.OnPropertyChanged("Icon");
                }
            }
            get { return this.icon; }
        }

        private string imgPath;
        public string ImgPath
        {
            set 
            {
                this.imgPath = value;
                if (this.imgPath != null)
                {
                    this.OnPropertyChanged("ImgPath");
                }
            }
            get { return this.imgPath; }
        }
        #endregion
    }

}
