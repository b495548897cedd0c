/*
 * Wires a WPF dependency property on a control to a named property of an explicit source object,
 * in code rather than XAML. Both helpers set Source directly, so the control's DataContext plays
 * no part. Both replace any binding already set on that property.
 */
using System.Windows;
using System.Windows.Data;

namespace UtilityUI.Class
{
    public class BindingDataManager
    {
        /// <summary>
        /// Bind data
        /// </summary>
        /// <param name="SourceObjec">Data source</param>
        /// <param name="VarName">Binding properties</param>
        /// <param name="BeBindCtrl">The data binding control name to be</param>
        /// <param name="PropertyType">Binding control attributes</param>
       public static void BindData(object SourceObjec,string VarName,FrameworkElement BeBindCtrl, DependencyProperty PropertyType)
        {
            // Two-way binding with the PropertyChanged trigger writes each edit in the control
            // back to the source at once. Changes flow the other way only if the source raises
            // PropertyChanged.
            Binding binding = new Binding()
            {
                Source = SourceObjec,           //Data source
                Path = new PropertyPath(VarName),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(BeBindCtrl, PropertyType, binding);
        }

        /// <summary>
        /// Accepts any DependencyObject, not only a FrameworkElement, and binds one way so the
        /// target only follows the source. The UpdateSourceTrigger setting has no effect in this
        /// mode.
        /// </summary>
        public static void BindData_2(object SourceObjec, string VarName, DependencyObject BeBindCtrl, DependencyProperty PropertyType)
        {
            Binding binding = new Binding()
            {
                Source = SourceObjec,           //Data source
                Path = new PropertyPath(VarName),
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(BeBindCtrl, PropertyType, binding);
        }
    }
}
