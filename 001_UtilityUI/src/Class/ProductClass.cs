/*
 * Bindable product list entry. The ID, name and path each raise PropertyChanged on every set, even
 * when the value is unchanged, so a bound list row refreshes.
 */
using System.ComponentModel;

namespace UtilityUI.Class
{
    public  class ProductClass : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
            {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }

        private string productID;
        public string ProductID { set { this.productID = value; this.OnPropertyChanged("ProductID"); } get { return this.productID; } }
        private string productName;
        public string ProductName { set { this.productName = value; this.OnPropertyChanged("ProductName"); } get { return this.productName; } }
        private string productPath;
        public string ProductPath { set { this.productPath = value; this.OnPropertyChanged("ProductPath"); } get { return this.productPath; } }
    }
}
