/*
 * Sets up WPF data bindings from a source object's property path to a dependency property of a
 * target. BindData makes the binding two-way, so edits flow back to the source on every change.
 * BindData_2 makes it one-way and accepts any DependencyObject.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace UtilityUI
{
    public class BindingDataManager
    {
        public static void BindData(object SourceObjec, String VarName, FrameworkElement BeBindCtrl, DependencyProperty PropertyType)
        {
            Binding oBindObj = new Binding();
            oBindObj.Source = SourceObjec;
            oBindObj.Path = new PropertyPath(VarName);
            oBindObj.Mode = BindingMode.TwoWay;
            oBindObj.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(BeBindCtrl, PropertyType, oBindObj);
        }
        public static void BindData_2(object SourceObjec, String VarName, DependencyObject BeBindCtrl, DependencyProperty PropertyType)
        {
            Binding oBindObj = new Binding();
            oBindObj.Source = SourceObjec;
            oBindObj.Path = new PropertyPath(VarName);
            // In one-way mode only the target follows the source, so the UpdateSourceTrigger set
            // below has no effect.
            oBindObj.Mode = BindingMode.OneWay;
            oBindObj.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(BeBindCtrl, PropertyType, oBindObj);
        }
    }
}
