/*
 * Provides two static lookup tables that use the same twelve function codes as keys, 0xA0 to 0xA6
 * and 0x90 to 0x94. The first maps each code to a localized display name. The second maps each
 * code to a category value: 0 for the A0 group and 3 for the 90 group. Because the key sets match,
 * a code found in one table can safely be looked up in the other.
 */
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Input;

namespace DeviceUI.Function
{
    /// <summary>
    /// Both dictionaries are built once, when the class is first used, so GetFunctionName keeps the
    /// strings for the language active at that moment.
    /// </summary>
    public class FunctionClass
    {
        #region CommonFunction

        //FunctionKey Function Key and name List
        public static Dictionary<int, string> GetFunctionName = new Dictionary<int, string>
        {
            {0xA0 ,Internationalization.FindString("Utility.Main.MediaPlayer") },
            {0xA1, Internationalization.FindString("Utility.Main.PlayPause") },
            {0xA2, Internationalization.FindString("Utility.Main.Previous") },
            {0xA3, Internationalization.FindString("Utility.Main.Next") },
            {0xA4, Internationalization.FindString("Utility.Main.VolUp")},
            {0xA5, Internationalization.FindString("Utility.Main.VolDown") },
            {0xA6, Internationalization.FindString("Utility.Main.Mute") },
            { 0x90, Internationalization.FindString("Utility.Main.LeftButton") },
            { 0x91, Internationalization.FindString("Utility.Main.RightButton") },
            { 0x92, Internationalization.FindString("Utility.Main.MidButton") },
            { 0x93, Internationalization.FindString("Utility.Main.Forward") },
            { 0x94, Internationalization.FindString("Utility.Main.Backward") }
        };
        //function value value=0 key function value=3 mouse list
        public static Dictionary<int, int> MediaList = new Dictionary<int, int>
        {
            {0xA0 , 0},
            {0xA1, 0 },
            {0xA2, 0 },
            {0xA3, 0 },
            {0xA4, 0},
            {0xA5, 0 },
            {0xA6, 0 },
            { 0x90, 3 },
            { 0x91, 3 },
            { 0x92, 3 },
            { 0x94,3 },
            { 0x93, 3 }

        };
        #endregion
    }
}
