/*
 * RadioButton subclass that adds a string Img dependency property, empty by default, so styles and
 * bindings can set it on each button.
 */
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    public class RadioButtonEx : RadioButton
    {

        public static DependencyProperty ImgProperty = DependencyProperty.Register("Img", typeof(string), typeof(RadioButtonEx), new PropertyMetadata(""));

        /// <summary>
        /// XAML and bindings reach ImgProperty directly, bypassing this wrapper, so extra logic
        /// here would not run for them.
        /// </summary>
        public string Img
        {
            get { return (string)GetValue(ImgProperty); }
            set { SetValue(ImgProperty, value); }
        }
    }
}
