/*
 * Shows a colour-picker window in which clicking the palette image reports the colour under the
 * pointer. The constructor copies the image's pixels into a GDI+ bitmap through GetMap. The mouse
 * handler then reads that bitmap to show the picked colour.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DeviceUI
{
    /// <summary>
    /// SettingColor.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingColor : Window
    {
        public Bitmap Map;
        public SettingColor()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because imgColorGrid.Source is only set once the
            // XAML has loaded.
            GetMap();
        }
 
        /// <summary>
        /// 关闭
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public void GetMap()
        {
            var tempSource = (BitmapSource)imgColorGrid.Source;//dst:类型为Image
            Map = new Bitmap(tempSource.PixelWidth, tempSource.PixelHeight,System.Drawing.Imaging.PixelFormat.Format32bppPArgb);//form32bppPArgb
            //把色盘图像的像素复制到Map
            System.Drawing.Imaging.BitmapData bd = Map.LockBits(new Rectangle(System.Drawing.Point.Empty, Map.Size),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // The buffer size is Height × Stride, matching the locked bitmap, so the whole image
            // is copied in one call.
            tempSource.CopyPixels(Int32Rect.Empty, bd.Scan0, bd.Height * bd.Stride, bd.Stride);
            Map.UnlockBits(bd);
        }

        private void imgColorGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                System.Windows.Point p1 = e.GetPosition(imgColorGrid);
                // Moves the marker dot by adding fixed offsets to the click point within the
                // canvas.
                Canvas.SetTop(imgColorGridDot, p1.Y + 88 - 14);
                Canvas.SetLeft(imgColorGridDot, p1.X + 68 - 14);
                // The click position is truncated to whole pixels and used directly as an index
                // into Map.
                System.Drawing.Color col = Map.GetPixel((int)p1.X, (int)p1.Y);
                System.Windows.Media.Color mycolor = System.Windows.Media.Color.FromArgb(col.A, col.R, col.G, col.B);
                // An opaque red pixel would display as "#FFFF0000", which is the alpha, red, green
                // and blue in hex.
                lbRGB.Content = mycolor.ToString();
                lbRGB.Background = new System.Windows.Media.SolidColorBrush(mycolor);

            }
        }
    }
}
