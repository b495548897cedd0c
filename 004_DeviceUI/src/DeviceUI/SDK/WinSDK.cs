/*
 * Gathers Windows helpers. Win32 imports read the display's physical width to derive a scaling
 * factor. A loader reads Keys.xml next to the executable into the shared static DataTable. Two
 * mirror tables map 1–20 to 2–40 and back. A search finds a named item inside a context menu's
 * "MenuItemMacro" submenu. The static DataTable is the only state, and it stays null until a load
 * succeeds.
 */
using DeviceUI.Function;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace DeviceUI.SDK
{
    public class WinSDK
    {

        //screen scaling text
        private enum DeviceCap : int
        {
            VERTRES = 10,
            PHYSICALWIDTH = 110,
            SCALINGFACTORX = 114,
            DESKTOPVERTRES = 117,
        }

        /// <summary>
        /// Standard GetDeviceCaps index values; GetScreenScalingFactor passes DESKTOPHORZRES.
        /// </summary>
        public const int HORZRES = 8;
        public const int VERTRES = 10;
        public const int LOGPIXELSX = 88;
        public const int LOGPIXELSY = 90;
        public const int DESKTOPVERTRES = 117;
        public const int DESKTOPHORZRES = 118;

        /// <summary>
        /// First table parsed from Keys.xml; null before any successful load, and a failed later
        /// load leaves the previous table in place.
        /// </summary>
        public static System.Data.DataTable DataTable;

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps", SetLastError = true)]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetDC")]
        public extern static IntPtr GetDC(IntPtr ptr);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        public extern static IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow")]
        public extern static IntPtr GetDesktopWindow();

        /// <summary>
        /// Divides the desktop's physical horizontal resolution by the primary screen width that
        /// Windows Forms reports, then returns the reciprocal. Example: physical 3840 and reported
        /// 2560 give a factor of 1.5, so about 0.667 is returned; when both widths match the result
        /// is 1.
        /// </summary>
        public static float GetScreenScalingFactor()
        {
            IntPtr hDC = WinSDK.GetDC(GetDesktopWindow());
            int PhysicalWidth = WinSDK.GetDeviceCaps(hDC, WinSDK.DESKTOPHORZRES);
            // Releases the device context obtained above; GetDesktopWindow is called again and
            // returns the same desktop handle.
            WinSDK.ReleaseDC(GetDesktopWindow(), hDC);

            float ScreenScalingFactor = (float)PhysicalWidth / (float)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            return 1 / ScreenScalingFactor;
        }


        /// <summary>
        /// Reads the whole file into memory and parses it through a reader whose XmlResolver is
        /// null, so external resources referenced by the XML are not fetched. Any error, including
        /// a missing file, is shown in a message box instead of being thrown.
        /// </summary>
        public static void ConvertXMLToDataSet()
        {
            XmlTextReader xmlReader = null;
            String filePath = String.Empty;
            filePath = System.Windows.Forms.Application.StartupPath + "\\Keys.xml";
            try
            {
                DataSet ds = new DataSet();
                xmlReader = new XmlTextReader(new System.IO.StringReader(File.ReadAllText(filePath)));
                xmlReader.XmlResolver = null;
                ds.ReadXml(xmlReader);

                // If the XML produces no tables, this index throws and control passes to the
                // catch, leaving DataTable unchanged.
                DataTable = ds.Tables[0];
            }
            catch (System.Exception ex)
            { System.Windows.Forms.MessageBox.Show(ex.Message); }
            finally
            {
                if (xmlReader != null)
                    xmlReader.Close();
            }
        }

        /// <summary>
        /// Maps each key 1 to 20 to twice its value; ValueKeyPairs is the exact inverse, for
        /// example 7 gives 14 here and 14 gives 7 there. Keys are double, and indexing with a value
        /// outside the table throws KeyNotFoundException.
        /// </summary>
        public static System.Collections.Generic.Dictionary<double, int> KeyValuePairs = new System.Collections.Generic.Dictionary<double, int>
        {
            {1,2},
            {2,4},
            {3,6},
            {4,8},
            {5,10},
            {6,12},
            {7,14},
            {8,16},
            {9,18},
            {10,20},
            {11,22},
            {12,24},
            {13,26},
            {14,28},
            {15,30},
            {16,32},
            {17,34},
            {18,36},
            {19,38},
            {20,40}
        };

        public static System.Collections.Generic.Dictionary<double, int> ValueKeyPairs = new System.Collections.Generic.Dictionary<double, int>
        {
            {2,1},
            {4,2},
            {6,3},
            {8,4},
            {10,5},
            {12,6},
            {14,7},
            {16,8},
            {18,9},
            {20,10},
            {22,11},
            {24,12},
            {26,13},
            {28,14},
            {30,15},
            {32,16},
            {34,17},
            {36,18},
            {38,19},
            {40,20},
        };

        /// <summary>
        /// Looks only at direct children of top-level items named "MenuItemMacro" and returns the
        /// matching item, or null if none is found. The break exits only the inner loop, so if
        /// several such submenus contain a match, the one found last is returned.
        /// </summary>
        public static System.Windows.Controls.MenuItem GetChildObject(ContextMenu contextMenu, string name)
        {
            System.Windows.Controls.MenuItem _childObject = null;
            foreach (var item in contextMenu.Items)
            {
                if (item is System.Windows.Controls.MenuItem)
                {
                    System.Windows.Controls.MenuItem cm = item as System.Windows.Controls.MenuItem;
                    if (cm.Name == "MenuItemMacro")
                    {
                        foreach (var item2 in cm.Items)
                        {
                            if (item2 is System.Windows.Controls.MenuItem)
                            {
                                System.Windows.Controls.MenuItem cm2 = item2 as System.Windows.Controls.MenuItem;
                                if (cm2.Name == name)
                                {
                                    _childObject = cm2;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return _childObject;
        }
    }
}
