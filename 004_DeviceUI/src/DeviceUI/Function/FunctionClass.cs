using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Input;

namespace DeviceUI.Function
{
    public class FunctionClass
    {
        #region CommonFunction

        //FunctionKey Function Key and name List
        public static Dictionary<int, string> GetFunctionName = new Dictionary<int, string>
        {
            {0xB5 ,Internationalization.FindString("Utility.Main.MediaPlayer") },
            {0xB3, Internationalization.FindString("Utility.Main.PlayPause") },
            {0xB1, Internationalization.FindString("Utility.Main.Previous") },
            {0xB0, Internationalization.FindString("Utility.Main.Next") },
            {0xAF, Internationalization.FindString("Utility.Main.VolUp")},
            {0xAE, Internationalization.FindString("Utility.Main.VolDown") },
            {0xAD, Internationalization.FindString("Utility.Main.Mute") },
            { 0x01, Internationalization.FindString("Utility.Main.LeftButton") },
            { 0x02, Internationalization.FindString("Utility.Main.RightButton") },
            { 0x04, Internationalization.FindString("Utility.Main.MidButton") },
            { 0x06, Internationalization.FindString("Utility.Main.Forward") },
            { 0X05, Internationalization.FindString("Utility.Main.Backward") }
        };
        //function value value=0 key function value=3 mouse list
        public static Dictionary<int, int> MediaList = new Dictionary<int, int>
        {
            {0xB5 , 0},
            {0xB3, 0 },
            {0xB1, 0 },
            {0xB0, 0 },
            {0xAF, 0},
            {0xAE, 0 },
            {0xAD, 0 },
            { 0x01, 3 },
            { 0x02, 3 },
            { 0x04, 3 },
            { 0X05,3 },
            { 0x06, 3 }

        };
        #endregion
    }
}
