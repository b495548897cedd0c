/*
 * Hosts the settings panel for one device with remappable keys, lighting and rapid-trigger
 * distances, driven through the IDeviceAction callbacks such as OnInitialize, OnDeviceArrival,
 * OnShow and OnExit. After OnInitialize stores the DeviceCLS, OnDeviceArrival opens the device
 * through Device_SDK, loads the profile list and firmware version, and picking a profile reads its
 * PROFILE_TYPE into mPROFILE_TYPE. The key-function, lighting and rapid-trigger sections all
 * render from that mirror. Key-function and distance handlers write to the device first and patch
 * mPROFILE_TYPE only when the SDK call succeeds, while lighting changes are gathered from the
 * controls by LightSetting and sent as a whole. A static native callback pushes lighting changes
 * made on the device back into the controls on the UI thread, and Applybtn, the last key button
 * clicked, is the target of every function or macro assignment.
 */
using DeviceUI.Control;
using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using MacroUI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UNI.AppCommon5;
using static DeviceUI.SDK.Device_SDK;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using RadioButton = System.Windows.Controls.RadioButton;
using Rectangle = System.Drawing.Rectangle;

namespace DeviceUI
{
    public partial class Device : System.Windows.Controls.UserControl, IDeviceAction
    {
        /// <summary>
        /// Rapid-trigger key checkboxes from ckWPSetting, in panel order; a box's position in this
        /// list is the key index sent to the SDK and used in RapidTriggerTable, and its Tag holds
        /// the distance value shown on that key.
        /// </summary>
        private List<CheckBox> KeySettingList = new List<CheckBox>();
        /// <summary>
        /// Multimedia function radios from wpMedia; their Tags are hex strings, parsed with base 16
        /// before being sent as a function index.
        /// </summary>
        private List<RadioButton> RabMediaList = new List<RadioButton>();
        /// <summary>
        /// Mouse function radios from wpMouse; like the media radios, their Tags are parsed as hex.
        /// </summary>
        private List<RadioButton> RabMouseList = new List<RadioButton>();
        /// <summary>
        /// Keyboard function radios from the WrapPanels in spKeyBoard; unlike mouse and media,
        /// their Tags are decimal function indices.
        /// </summary>
        private List<RadioButton> RabKeySetting = new List<RadioButton>();
        public bool OneKey;
        public bool KeyHandled;
        /// <summary>
        /// Scale between raw device distance bytes and slider values: a raw 15 shows as 15 / 10 =
        /// 1.5, and a slider at 1.5 goes back as (byte)(1.5 * 10) = 15.
        /// </summary>
        private double Conver_Value = 10;
        /// <summary>
        /// Win32 WM_COPYDATA message number.
        /// </summary>
        private const int WM_COPYDATA = 0x4A;
        /// <summary>
        /// Copy of the colour-picker image ii, built in ucDeviceUI_Loaded, so DragDelta and
        /// ii_MouseLeftButtonDown can sample pixel colours with GetPixel.
        /// </summary>
        public Bitmap Map;
        /// <summary>
        /// Selected profile as read by SwitchProfile; its KeyTable, LightInfo and RapidTriggerTable
        /// are the local mirror every section reads and patches.
        /// </summary>
        private Device_SDK.PROFILE_TYPE mPROFILE_TYPE;
        private MacroSDK macroSDK;
        private List<MacroAPI.MACRO_DATA_EX> _DATA_Exes;
        /// <summary>
        /// Device descriptor handed in through OnInitialize; DEVICE_ID is passed to each Device_SDK
        /// call, so OnInitialize must run before anything touches the device.
        /// </summary>
        public DeviceCLS mDeviceCLS;
        /// <summary>
        /// Macro most recently read from or written to the device for the selected key;
        /// btnStartMacro_Click rewrites its repeat flag and sends it back.
        /// </summary>
        public MacroAPI.MACRO_DATA_EX MACRO_DATA;
        public DataTable table;
        /// <summary>
        /// Stays false until InitProfle has filled comPofile, so comPofile_SelectionChanged ignores
        /// selection changes raised while the list is first built; OnDeviceArrival returns it.
        /// </summary>
        private bool bFlag = false;
        /// <summary>
        /// Firmware version byte read by ShowFirmwareVersion and compared against the XML limits in
        /// Check.
        /// </summary>
        private byte DeviceVer = 0;
        private ObservableCollection<ProfileName> ProfileList;
        /// <summary>
        /// Character limit for the device name in OnInitialize; longer names are cut to this many
        /// characters plus an ellipsis.
        /// </summary>
        private int m_iAbbr_DeviceName = 30;
        /// <summary>
        /// Key button last clicked in rabKeyPanel, set in RadioButton_Click; every function, reset
        /// or macro assignment targets it, and while it is null the function radios will not stay
        /// checked.
        /// </summary>
        private RadioButton Applybtn;
        /// <summary>
        /// Static native callback passed to DeviceApi_OpenDevice; Init and OnShow add
        /// Device__lpfnDeviceDataProc to it, OnExit and OnShow remove it.
        /// </summary>
        public static event Device_SDK.LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc;
        public string ConfigReadDe_SupportVestion = string.Empty;
        public string ConfigReadDe_Vestion = string.Empty;
        public string fw_update_elapsed_time = string.Empty;
        public string ConfigReadDePath = string.Empty;
        public string DeviceReadVestion = string.Empty;
        /// <summary>
        /// The seven colour slot radios c1..c7; list index i matches LedColor[i] in LightInfo, and
        /// each Tag is the colour index stored in cbCurrentledColorIndexe.
        /// </summary>
        public List<RadioButton> LabelsList = new List<RadioButton>();
        /// <summary>
        /// Key buttons from rabKeyPanel; a button's position here is the key index sent to
        /// SetKeyFunction and used in KeyTable, and its Tag is that key's default function index.
        /// </summary>
        public List<RadioButton> KeyFunctionList = new List<RadioButton>();
        /// <summary>
        /// Every function radio (reset, macro, keyboard, mouse, media), so unCheck can keep a
        /// single one selected across all categories.
        /// </summary>
        public List<RadioButton> radiosAll = new List<RadioButton>();
        private ObservableCollection<ProfileNameEditClass> profileNameEdit = new ObservableCollection<ProfileNameEditClass>();
        /// <summary>
        /// Speed level checkboxes from the grid named g, filled by G_Loaded.
        /// </summary>
        private List<CheckBox> radiosSpeed = new List<CheckBox>();
        /// <summary>
        /// Brightness level checkboxes from the other level grid, filled by G_Loaded.
        /// </summary>
        private List<CheckBox> radiosBrightness = new List<CheckBox>();

        /// <summary>
        /// Localises every caption, sizes the high/low labels per culture, then collects the
        /// function radios, key buttons and rapid-trigger checkboxes into the lists above and wires
        /// their handlers; the lists are filled once, in visual-tree order, so their indices follow
        /// the XAML layout.
        /// </summary>
        public Device()
        {
            InitializeComponent();

            tbi_Keyset.Header = Internationalization.FindString("Utility.KB.Settings");
            tbi_Light.Header = Internationalization.FindString("Utility.KB.LightEffect");
            tbi_Advanced.Header = Internationalization.FindString("Utility.KB.Advanced");
            lb_Category.Text = Internationalization.FindString("Utility.Main.Category");
            lbi_Media.Content = Internationalization.FindString("Utility.Main.Multimedia");
            MacroItem.Content = Internationalization.FindString("Utility.Main.Macro");
            lbi_KeyBoard.Content = Internationalization.FindString("Utility.Main.Keyboard");
            lbi_Mouse.Content = Internationalization.FindString("Utility.Main.Mouse");
            lbi_default.Content = Internationalization.FindString("Utility.Main.Default");
            rb_MediaPlayer.Content = Internationalization.FindString("Utility.Main.MediaPlayer");
            rb_PlayPause.Content = Internationalization.FindString("Utility.Main.PlayPause");
            rb_Shang.Content = Internationalization.FindString("Utility.Main.Previous");
            rb_Xia.Content = Internationalization.FindString("Utility.Main.Next");
            rb_VolUp.Content = Internationalization.FindString("Utility.Main.VolUp");
            rb_VolDown.Content = Internationalization.FindString("Utility.Main.VolDown");
            rb_VolMute.Content = Internationalization.FindString("Utility.Main.Mute");
            rb_Left.Content = Internationalization.FindString("Utility.Main.LeftButton");
            rb_Right.Content = Internationalization.FindString("Utility.Main.RightButton");
            rb_Mid.Content = Internationalization.FindString("Utility.Main.MidButton");
            rb_Forward.Content = Internationalization.FindString("Utility.Main.Forward");
            rb_Backward.Content = Internationalization.FindString("Utility.Main.Backward");
            rbKeyReset.Content = Internationalization.FindString("Utility.Main.DefaultSetting");
            tb_LightType.Text = Internationalization.FindString("Utility.Light.Effect");
            ckSwitchLight.Content = Internationalization.FindString("Utility.Light.EffectOn");
            lb_LightSetting.Text = Internationalization.FindString("Utility.Light.LightSettings");
            lb_Speed.Text = Internationalization.FindString("Utility.Light.Speed");
            lb_Brightness.Text = Internationalization.FindString("Utility.Light.Brightness");
            lbi_1.Content = Internationalization.FindString("Utility.Light.SpectralCycle");
            lbi_2.Content = Internationalization.FindString("Utility.Light.AlwaysOn");
            lbi_3.Content = Internationalization.FindString("Utility.Light.SurfLeft");
            lbi_4.Content = Internationalization.FindString("Utility.Light.Breathing");
            lbi_5.Content = Internationalization.FindString("Utility.Light.Snake");
            lbi_6.Content = Internationalization.FindString("Utility.Light.Magnetic");
            lbi_7.Content = Internationalization.FindString("Utility.Light.Rotating");
            lbi_8.Content = Internationalization.FindString("Utility.Light.SurfMid");
            lbi_9.Content = Internationalization.FindString("Utility.Light.Colorful");
            lbi_10.Content = Internationalization.FindString("Utility.Light.Laser");
            lbi_11.Content = Internationalization.FindString("Utility.Light.CrossSurfing");
            lbi_12.Content = Internationalization.FindString("Utility.Light.Traffic");
            lbi_13.Content = Internationalization.FindString("Utility.Light.Rippling");
            lbi_14.Content = Internationalization.FindString("Utility.Light.DemonsRevelry");
            lbi_15.Content = Internationalization.FindString("Utility.Light.RandomFountain");
            lbi_16.Content = Internationalization.FindString("Utility.Light.LovePattern");
            lb_SetDownKeyValue.Text = Internationalization.FindString("Utility.Main.Pressed");
            lb_SetReleaseKey.Text = Internationalization.FindString("Utility.Main.SetThreshold");
            lb_Tips.Text = Internationalization.FindString("Utility.Main.PleaseMove");
            lb_Tips2.Text = Internationalization.FindString("Utility.Main.RelaxThreshold");
            ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
            btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnLightReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnKeyReset.Content = Internationalization.FindString("Utility.Main.Restore");
            lb_Select.Text = Internationalization.FindString("Utility.Main.Select");
            lb_Heightdown.Text = Internationalization.FindString("Utility.Main.High");
            lb_Lowdown.Text = Internationalization.FindString("Utility.Main.Low");
            lb_RightHei.Text = Internationalization.FindString("Utility.Main.High");
            lb_RgihtLow.Text = Internationalization.FindString("Utility.Main.Low");
            // Simplified Chinese gets 20-unit label boxes; English and every other culture get 40.
            switch (Internationalization.FindString("CultureName"))
            {
                case "en":
                    {
                        BoLeft_High.Width = 40;
                        BoLeft_Low.Width = 40;
                        BoRight_Height.Width = 40;
                        BoRight_Low.Width = 40;
                        break;
                    }
                case "zh-Hans":
                    {
                        BoLeft_High.Width = 20;
                        BoLeft_Low.Width = 20;
                        BoRight_Height.Width = 20;
                        BoRight_Low.Width = 20;
                        break;
                    }
                default:
                    {
                        BoLeft_High.Width = 40;
                        BoLeft_Low.Width = 40;
                        BoRight_Height.Width = 40;
                        BoRight_Low.Width = 40;
                        break;
                    }
            }

            // 所有按钮整合一个List
            try
            {
                // rbKeyReset and rbMacro join radiosAll first so unCheck clears them along with
                // the category radios.
                radiosAll.Add(rbKeyReset);
                radiosAll.Add(rbMacro);
                // Reset choice: writes the key's own default function (the key button's Tag) back
                // to the device, then restores the default background and clears the tooltip and
                // macro name. With no key selected the radio is simply unchecked again.
                rbKeyReset.Click += delegate (object s, RoutedEventArgs e)
                {
                    if (Applybtn != null)
                    {
                        unCheck(s as RadioButton);
                        if ((s as RadioButton).IsChecked == true)
                        {
                            // FindIndex gives the selected key's position in KeyFunctionList,
                            // which Convert.ToByte turns into the key index for the SDK.
                            byte CheckKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => { return v == Applybtn; }));
                            int CheckVal = Convert.ToInt16(Applybtn.Tag);
                            // The local KeyTable and the button look change only when the device
                            // accepts the write; on failure the click returns with nothing else
                            // changed.
                            if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, CheckKeyIndex, Convert.ToByte(CheckVal)))
                            {
                                this.mPROFILE_TYPE.KeyTable[CheckKeyIndex].cbFunctionIndex = Convert.ToByte(CheckVal);
                                Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555562"));
                                Applybtn.ToolTip = null;
                                lbMacroName.Text = "";
                                lbMacroName.Tag = null;
                            }
                            else
                                return;
                        }
                    }
                    else
                    {
                        (s as RadioButton).IsChecked = false;
                    }
                };
                // Keyboard functions sit in WrapPanels nested in spKeyBoard, so two levels are
                // walked to reach the radios.
                foreach (object obj in spKeyBoard.Children)
                {
                    if (obj is WrapPanel)
                    {
                        var wp = obj as WrapPanel;
                        foreach (var wpc in wp.Children)
                        {

                            if (wpc is RadioButton)
                            {
                                var rab = wpc as RadioButton;
                                RabKeySetting.Add(rab);
                                radiosAll.Add(rab);
                                // Keyboard function choice: sends the radio's decimal Tag as the
                                // new function of the selected key and shows the radio's text as
                                // the key's tooltip.
                                rab.Click += delegate (object s, RoutedEventArgs e)
                                {
                                    if (Applybtn != null)
                                    {
                                        unCheck(s as RadioButton);

                                        byte CheckKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => { return v == Applybtn; }));
                                        // Decimal parse: a Tag of "41" sends function index 41.
                                        byte CheckVal = Convert.ToByte((s as RadioButton).Tag.ToString());
                                        if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, CheckKeyIndex, CheckVal))
                                        {
                                            this.mPROFILE_TYPE.KeyTable[CheckKeyIndex].cbFunctionIndex = CheckVal;
                                            Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff7EB4EA"));
                                            Applybtn.ToolTip = (s as RadioButton).Content.ToString();
                                        }
                                        else
                                            return;
                                    }
                                    else
                                    {
                                        (s as RadioButton).IsChecked = false;
                                    }
                                };
                            }
                        }
                    }
                }

                // Mouse radios are direct children of wpMouse.
                foreach (UIElement uIElement in wpMouse.Children)
                {
                    if (uIElement is RadioButton)
                    {
                        var rad = uIElement as RadioButton;
                        RabMouseList.Add(rad);
                        radiosAll.Add(rad);
                        // Mouse function choice: same flow as the keyboard handler, but the Tag is
                        // hex and the tooltip comes from FunctionClass.GetFunctionName.
                        rad.Click += delegate (object s, RoutedEventArgs e)
                        {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);

                                byte CheckKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => { return v == Applybtn; }));
                                // Base-16 parse: a Tag of "F0" becomes function index 240.
                                byte CheckVal = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, CheckKeyIndex, CheckVal))
                                {
                                    this.mPROFILE_TYPE.KeyTable[CheckKeyIndex].cbFunctionIndex = CheckVal;
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff7EB4EA"));
                                    Applybtn.ToolTip = FunctionClass.GetFunctionName[CheckVal];
                                }
                                else
                                    return;
                            }
                            else
                            {
                                (s as RadioButton).IsChecked = false;
                            }
                        };
                    }
                }
                // Media radios follow the mouse flow exactly, with hex Tags and names from
                // GetFunctionName.
                foreach (object obj3 in wpMedia.Children)
                {
                    if (obj3 is RadioButton)
                    {
                        var rad2 = obj3 as RadioButton;
                        RabMediaList.Add(rad2);
                        radiosAll.Add(rad2);
                        rad2.Click += delegate (object s, RoutedEventArgs e)
                        {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);

                                byte CheckKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => { return v == Applybtn; }));
                                byte CheckVal = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, CheckKeyIndex, CheckVal))
                                {
                                    this.mPROFILE_TYPE.KeyTable[CheckKeyIndex].cbFunctionIndex = CheckVal;
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff7EB4EA"));
                                    Applybtn.ToolTip = FunctionClass.GetFunctionName[CheckVal];
                                }
                                else
                                    return;
                            }
                            else
                            {
                                (s as RadioButton).IsChecked = false;
                            }
                        };
                    }
                }
                // Collected in panel order; this order defines the key indices used everywhere
                // else.
                foreach (object obj4 in rabKeyPanel.Children)
                {
                    if (obj4 is RadioButton)
                    {
                        var key = obj4 as RadioButton;
                        KeyFunctionList.Add(key);
                    }
                }
                // Rapid-trigger key checkboxes get handlers for click toggling and drag selection,
                // and are appended to KeySettingList so their position matches the device key
                // index.
                foreach (object checkWp in ckWPSetting.Children)
                {
                    if (checkWp is CheckBox)
                    {
                        var ck = (CheckBox)checkWp;
                        // Blocks checking a key while per-key mode (ckSetting) is off, whatever
                        // raised the check.
                        ck.Checked += delegate (object s, RoutedEventArgs e)
                        {
                            if (ckSetting.IsChecked == false)
                            {
                                (s as CheckBox).IsChecked = false;
                            }
                        };
                        // Drag selection: moving over a key with the left button held checks it in
                        // per-key mode and loads that key's distances into both sliders.
                        ck.MouseEnter += delegate (object s, MouseEventArgs e)
                        {
                            if (e.LeftButton == MouseButtonState.Pressed)
                            {
                                if (ckSetting.IsChecked == true)
                                {
                                    (s as CheckBox).IsChecked = true;
                                    var idx = KeySettingList.FindIndex((CheckBox v) => { return v == (s as CheckBox); });
                                    // Reads the key's current make and break distances from the
                                    // device and scales them by Conver_Value for the sliders.
                                    var info = GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, Convert.ToByte(idx));
                                    cbBreakDistance.Value = info.Data.cbBreakDistance / Conver_Value;
                                    cbMakeDistance.Value = info.Data.cbMakeDistance / Conver_Value;

                                    KeySettingList[idx].Tag = cbMakeDistance.Value.ToString();
                                }
                            }
                        };
                        // The left press is handled in preview so the checkbox's own toggle never
                        // runs: in per-key mode it toggles the box by hand and, when checking,
                        // loads that key's distances; outside per-key mode the press turns per-key
                        // mode on and selects the key.
                        ck.PreviewMouseLeftButtonDown += delegate (object s, MouseButtonEventArgs e)
                        {
                            if (ckSetting.IsChecked == true)
                            {
                                if ((s as CheckBox).IsChecked == true)
                                {
                                    (s as CheckBox).IsChecked = false;
                                }
                                else
                                {
                                    (s as CheckBox).IsChecked = true;
                                    var idx = KeySettingList.FindIndex((CheckBox v) => { return v == (s as CheckBox); });
                                    var info = GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, Convert.ToByte(idx));
                                    cbBreakDistance.Value = info.Data.cbBreakDistance / Conver_Value;
                                    cbMakeDistance.Value = info.Data.cbMakeDistance / Conver_Value;

                                    KeySettingList[idx].Tag = cbMakeDistance.Value.ToString();
                                }

                                // Marking the press handled stops the default toggle from undoing
                                // the manual one.
                                e.Handled = true;
                            }
                            else
                            {
                                if (ckSetting.IsChecked == false)
                                {
                                    ckSetting.IsChecked = true;
                                    (s as CheckBox).IsChecked = true;

                                    var idx = KeySettingList.FindIndex((CheckBox v) => { return v == (s as CheckBox); });
                                    var info = GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, Convert.ToByte(idx));
                                    cbBreakDistance.Value = info.Data.cbBreakDistance / Conver_Value;
                                    cbMakeDistance.Value = info.Data.cbMakeDistance / Conver_Value;

                                    KeySettingList[idx].Tag = cbMakeDistance.Value.ToString();
                                    e.Handled = true;
                                }
                            }
                        };
                        KeySettingList.Add(ck);
                    }
                }
                // Radios in lightKey are unchecked as soon as they are clicked, so they never hold
                // a selection.
                foreach (UIElement j in lightKey.Children)
                {
                    if (j is RadioButton)
                    {
                        (j as RadioButton).Click += delegate (object s, RoutedEventArgs e)
                        {
                            (s as RadioButton).IsChecked = false;
                        };
                    }
                }

                // Import: picks a .dat file and imports it under its file name. A new name is
                // imported directly; an existing name only after the Msg dialog returns true. On
                // success the profile list is reloaded and the imported profile selected, which
                // also makes it current on the device through comPofile_SelectionChanged.
                btnProfileIn.Click += delegate (object s, RoutedEventArgs e)
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.DefaultExt = ".dat";
                    openFileDialog.Title = Internationalization.FindString("Utility.Profile.Import");
                    openFileDialog.Filter = "dat files(.dat)|*.dat";
                    if (openFileDialog.ShowDialog() == true)
                    {
                        var name = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                        if (!ProfileList.ToList().Exists(v => v.Name == name))
                        {
                            var file = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                            if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, file))
                            {
                                // InitProfle replaces ProfileList, so the index is looked up again
                                // afterwards.
                                InitProfle();
                                int srcIndex = ProfileList.ToList().FindIndex(v => v.Name == name);
                                comPofile.SelectedIndex = srcIndex;
                            }
                        }
                        else
                        {
                            Msg msg = new Msg();
                            if (msg.ShowDialog() == true)
                            {

                                var file = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                                if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, file))
                                {
                                    InitProfle();
                                    int srcIndex = ProfileList.ToList().FindIndex(v => v.Name == name);
                                    comPofile.SelectedIndex = srcIndex;
                                }
                            }
                        }
                    }
                };
                // Export: saves the selected profile to a chosen .dat path, with the profile name
                // as the default file name; a profile must be selected.
                btnProfileOut.Click += delegate (object s, RoutedEventArgs e)
                {
                    var name = (comPofile.SelectedItem as ProfileName).Name;
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Title = Internationalization.FindString("Utility.Profile.Export");
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.FileName = name;
                    saveFileDialog.Filter = "dat files (*.dat)|*.dat";
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        Device_SDK.ExportProfile(mDeviceCLS.DEVICE_ID, saveFileDialog.FileName, name);
                    }
                };
                // Colour slots in c1..c7 order, matching the LedColor indices.
                LabelsList.Add(c1);
                LabelsList.Add(c2);
                LabelsList.Add(c3);
                LabelsList.Add(c4);
                LabelsList.Add(c5);
                LabelsList.Add(c6);
                LabelsList.Add(c7);
                foreach (RadioButton r in LabelsList)
                {
                    // Picking a colour slot sends the whole light state, so the device's current
                    // colour index follows the selection.
                    r.Click += delegate (object s, RoutedEventArgs e)
                    {
                        if ((s as RadioButton).IsChecked == true)
                        {
                            LightSetting();
                        }
                    };
                }
            }
            catch (Exception ex)
            {
                // Any failure while wiring the lists is shown rather than thrown, so the control
                // still constructs.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Resets both distance sliders to 1 and clears every key selection; used after the
        /// distance factory restore.
        /// </summary>
        public void InitcbMakeDistance()
        {
            cbMakeDistance.Value = 1;
            cbBreakDistance.Value = 1;
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                KeySettingList[i].IsChecked = false;
            }
        }

        /// <summary>
        /// Unchecks every function radio except the given one, then empties the macro step list and
        /// clears the stored macro selection; passing null unchecks them all. Setting
        /// lb_ApplyMacro.SelectedIndex to -1 raises lb_ApplyMacro_SelectionChanged, which ignores
        /// negative indices, so no macro is written here.
        /// </summary>
        private void unCheck(RadioButton radio)
        {
            foreach (RadioButton p in radiosAll)
            {
                if (p != radio)
                {
                    p.IsChecked = false;
                }
            }
            lb_Macro.ItemsSource = null;
            lb_ApplyMacro.SelectedIndex = -1;

        }

        private void MainWindow_DpiChanged(object sender, DpiChangedEventArgs e)
        {
        }

        #region SendMessage function Register
        /// <summary>
        /// P/Invoke declarations for user32 messaging and window lookup, overloaded for signed,
        /// unsigned and pointer-sized arguments.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, Int32 Msg, UInt32 wParam, UInt32 lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, Int32 Msg, UInt32 wParam, UInt32 lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int RegisterWindowMessage(string lpString);
        #endregion

        /// <summary>
        /// Decodes a WM_COPYDATA payload: copies twice the struct size plus cbData bytes from
        /// lParam, skips the struct-sized prefix and reads the rest as UTF-16 text; the message
        /// code comes from dwData. The content is only displayed when the test UI flag is set.
        /// </summary>
        public void OnCopyData(COPYDATASTRUCT stuCopyData, IntPtr lParam)
        {
            string strMsgContent = string.Empty;
            try
            {
                // If the struct measures 24 bytes and cbData is 10, StructSize is 48, 58 bytes are
                // copied and the last 10 are decoded.
                int StructSize = Marshal.SizeOf(stuCopyData) * 2;
                int TotalBytes = StructSize + stuCopyData.cbData;
                byte[] strByte = new byte[TotalBytes];
                Marshal.Copy(lParam, strByte, 0, TotalBytes);
                //跳过结构体，读取结构体之后的内容
                strMsgContent = Encoding.Unicode.GetString(strByte.Skip(StructSize).Take(TotalBytes - StructSize).ToArray());

                int iMsgCode = (int)stuCopyData.dwData;
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show("消息处理通知：" + stuCopyData.ToString() + "\ndwData：" + stuCopyData.dwData + "\ncbData：" + stuCopyData.cbData + "\nlpData：" + stuCopyData.lpData + "\nstrMsgContent：" + strMsgContent);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores the DeviceCLS for this panel and sets the name tooltip; returns true unless an
        /// exception occurs, which is rethrown. It does not open the device; OnDeviceArrival does
        /// that.
        /// </summary>
        public bool OnInitialize(object objJson, string strTheme, string strLanguage)
        {
            mDeviceCLS = (DeviceCLS)objJson;
            bool bRet = false;
            string strDeviceName = string.Empty;
            try
            {
                // Wired connections need no setup; a dongle connection resets the shared static
                // DeviceCLS.DongleFlag.
                if (mDeviceCLS.ConnectModel == Enum_ConnectModel.Direct.ToString())
                {
                    //有线
                }
                else if (mDeviceCLS.ConnectModel == Enum_ConnectModel.Dongle.ToString())
                {
                    //无线
                    DeviceCLS.DongleFlag = false;
                }
                // In test mode the tooltip carries a prefix and a status suffix; otherwise it is
                // the plain device name.
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    //测试外挂UI
                    //[UI名称]  [?设备名称]：[业务说明]
                    strDeviceName = string.Format(@"{0}{1}", "[v3.4] ", mDeviceCLS.DEVICE_NAME + "：完成初始化处理");
                    txbDeviceUI.ToolTip = strDeviceName;
                }
                else
                {
                    //正常情况
                    strDeviceName = mDeviceCLS.DEVICE_NAME;
                    txbDeviceUI.ToolTip = strDeviceName;
                }

                // Names up to 30 characters are reset to the plain DEVICE_NAME, dropping any
                // test-mode text; longer ones keep their first 30 characters plus "...", so a
                // 35-character name loses its last 5.
                if (strDeviceName.Length <= m_iAbbr_DeviceName)
                {
                    strDeviceName = mDeviceCLS.DEVICE_NAME;
                }
                else
                {
                    strDeviceName = strDeviceName.Substring(0, m_iAbbr_DeviceName) + "...";
                }

                bRet = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRet;
        }

        /// <summary>
        /// Detaches this instance's handler from the static callback and closes the device;
        /// lbShow_Click calls this before starting the updater.
        /// </summary>
        public void OnExit()
        {
            try
            {

                Device._lpfnDeviceDataProc -= new Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only reports the update text in test mode; it reloads no data.
        /// </summary>
        public void OnUpdateData(string strContext)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：重新刷新 UI 上的数据 (应用到所有设备)" + "\n更新内容：" + strContext);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Opens the device and loads profiles (Init), shows the name, then checks firmware.
        /// Returns bFlag, which is true once InitProfle has loaded the profile list on this or any
        /// earlier call.
        /// </summary>
        public bool OnDeviceArrival(string strDevicePath)
        {
            try
            {
                Init();
                InitName();
                Check();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bFlag;

        }

        /// <summary>
        /// Shows the firmware state when the FWProgram setting is True, using DeviceVer from
        /// ShowFirmwareVersion, so it must run after InitProfle. Only a device version at or above
        /// the XML's supported minimum touches the label: below the XML version it offers an
        /// upgrade (Tag "1", enabled), otherwise it reports the newest (Tag "0", disabled). Below
        /// the minimum the label keeps its state while the logo stays hidden.
        /// </summary>
        public void Check()
        {
            imgUpdateLogo.Visibility = Visibility.Collapsed;

            if (Config_Common.Get_KeyValue("FWProgram") == "True")
            {
                MyXml.ReadXml();
                if (DeviceVer >= MyXml.int_support_ver)
                {
                    if(DeviceVer < MyXml.int_version)
                    {
                        imgUpdateLogo.Visibility = Visibility.Visible;
                        lbShow.Content = Internationalization.FindString("Utility.FW.Upgradeable");
                        lbShow.Tag = "1";
                        lbShow.IsEnabled = true;
                    }
                    else
                    {
                        lbShow.Content = Internationalization.FindString("Utility.FW.Newest");
                        lbShow.Tag = "0";
                        lbShow.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the handler to the static callback only if it has none, then opens the device with
        /// that callback; profiles load only when the open succeeds. Because the event is static, a
        /// handler added by another Device instance keeps this one from being added.
        /// </summary>
        private void Init()
        {

            if (Device._lpfnDeviceDataProc == null)
            {
                Device._lpfnDeviceDataProc += new Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
            }
            if (Device_SDK.DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), Device._lpfnDeviceDataProc))
            {
                InitProfle();
            }
        }

        /// <summary>
        /// 获取固件版本
        /// </summary>
        public void ShowFirmwareVersion()
        {
            // The byte is formatted as three hex digits with a dot after the first: 0x12 gives
            // "012" and "v0.12", 0x1A gives "01A" and "v0.1A". A byte never exceeds 0xFF, so the
            // first digit is always 0.
            DeviceVer = Device_SDK.GetFirmwareVersion(mDeviceCLS.DEVICE_ID);
            string txtver = DeviceVer.ToString("X3");
            string txtValue = string.Format("v{0}.{1}{2}", txtver[0], txtver[1], txtver[2]); ;
            txbDeviceVer.Text = string.Format(Internationalization.FindString("Utility.FW.Version"), txtValue);
        }

        /// <summary>
        /// 初始化配置文件
        /// </summary>
        private void InitProfle()
        {
            // Loads the key-code table, reads the firmware version, then binds the device's
            // profile list and selects the current profile. SelectedIndex is cleared before the
            // source changes, and bFlag is set just before the final selection, so that selection
            // is what loads the profile into the UI. Failures are shown in a message box.
            try
            {
                WinSDK.ConvertXMLToDataSet();
                ShowFirmwareVersion();
                comPofile.SelectedIndex = -1;
                ProfileList = Device_SDK.GetProfileName(mDeviceCLS.DEVICE_ID);
                comPofile.ItemsSource = ProfileList;
                var CurrentPro = Device_SDK.GetCurrentProfile(mDeviceCLS.DEVICE_ID);
                // FindOnBoard swaps the fixed onboard name for its localised text so it can match
                // the localised entry in ProfileList.
                CurrentPro = FindOnBoard(CurrentPro);
                bFlag = true;
                comPofile.SelectedIndex = ProfileList.ToList().FindIndex((ProfileName v) => { return v.Name == CurrentPro; });

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);

            }
        }

        /// <summary>
        /// Replaces the one fixed onboard-profile name with its localised text; every other name
        /// passes through unchanged.
        /// </summary>
        private static string FindOnBoard(string CurrentPro)
        {
            if(CurrentPro== "板载配置") { 
                CurrentPro = Internationalization.FindString("Utility.Profile.Onboard"); 
            }
            return CurrentPro;
        }

        /// <summary>
        /// Native data callback: copies the buffer into managed bytes, then on the UI thread
        /// switches on byte 1 and applies byte 3: 0x94 selects the light effect, 0x95 the colour
        /// slot, 0x96 brightness and 0x97 speed; other codes are ignored. The buffer needs at least
        /// four bytes, since byte 3 is read.
        /// </summary>
        private void Device__lpfnDeviceDataProc([MarshalAs(UnmanagedType.LPWStr)]
         StringBuilder _lpszDevicePath, uint _dwCode, IntPtr _lpcbData, uint _dwDataBytes)
        {
            int dwDataBytes = (int)_dwDataBytes;
            byte[] byteData = new byte[dwDataBytes];
            Marshal.Copy(_lpcbData, byteData, 0, dwDataBytes);
            // Invoke blocks until the controls are updated, because WPF controls may only be
            // changed on their own thread.
            this.Dispatcher.Invoke(new Action(delegate
            {
                switch (System.Convert.ToInt16(byteData[1]))
                {
                    case 0x94:
                        this.comLightEff.SelectedIndex = byteData[3];
                        this.comLightEff.ScrollIntoView(this.comLightEff.SelectedItem);
                        break;
                    case 0x95:
                        this.settingColorGrid(byteData[3]);
                        break;
                    case 0x96:
                        this.settingLightBrightness(byteData[3]);
                        break;
                    case 0x97:
                        this.settingLightSpeed(byteData[3]);
                        break;
                }
            }));
        }

        /// <summary>
        /// Checks the colour slot at that position; the index is used directly, so it must be 0 to
        /// 6.
        /// </summary>
        public void settingColorGrid(int index)
        {
            LabelsList[index].IsChecked = true;
        }

        private void InitName()
        {
            txbDeviceUI.Text = mDeviceCLS.DEVICE_NAME;
        }

        /// <summary>
        /// Closes the device and returns true unless the close throws.
        /// </summary>
        public bool OnDeviceRemoved(string strDevicePath)
        {
            bool bRet = false;
            try
            {

                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                bRet = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bRet;
        }

        /// <summary>
        /// InitMacro reloads stored macros only when shown with that context. The two fixed context
        /// strings for hiding and showing the device UI close the device and detach the callback
        /// handler, or attach it and reopen the device, whatever bShow is.
        /// </summary>
        public void OnShow(bool bShow, string strContext)
        {
            try
            {
                if (bShow)
                {
                    if (strContext == "InitMacro")
                    {
                        InitMacro();
                    }
                }

                if (strContext == "隐藏设备UI")
                {
                    Device._lpfnDeviceDataProc -= new Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                    Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                }
                if (strContext == "显示设备UI")
                {
                    Device._lpfnDeviceDataProc += new Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                    Device_SDK.DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), Device._lpfnDeviceDataProc);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only reports the new theme in test mode.
        /// </summary>
        public void OnThemeChanged(string strNewTheme)
        {
            //新、旧UI的切换处理
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI风格切换的处理。\n切换的新风格：" + strNewTheme);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only reports the new language in test mode.
        /// </summary>
        public void OnLanguageChanged(string strNewLanguage)
        {
            //语言切换处理
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI语言切换的处理。\n切换的新语言：" + strNewLanguage);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only reports the macro change in test mode.
        /// </summary>
        public void OnMacroChanged(string strMacro)
        {
            //Macro的切换处理
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：Macro修改变更的处理。\nMacro内容：" + strMacro);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Starts the external DeviceUpdate tool from the common application data folder with the
        /// device name (quoted when it has spaces), the device ID without NUL characters, wired or
        /// wireless, the XML elapsed time, pair=1 and the quoted main executable path. OnExit runs
        /// first, so this panel has closed the device and detached its callback before the tool
        /// starts. Any exception shows a single failure message.
        /// </summary>
        private void lbShow_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var deviceName = mDeviceCLS.DEVICE_NAME;
                var device_path = mDeviceCLS.DEVICE_ID.Replace("\0", "");
                bool connectType = mDeviceCLS.ConnectModel == Enum_ConnectModel.Direct.ToString();
                if (deviceName.Contains(" "))
                {
                    deviceName = "\"" + deviceName + "\"";
                }

                string programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string path = string.Format(@"{0}\Public Game\GamingUtility\{1}",
                    programData, @"Tools\DeviceUpdate.exe");
                // When running from the UI executable, RunPath is rewritten to the main executable
                // in the same folder, so the tool receives the main program's path.
                var RunPath = "\"" + System.Windows.Forms.Application.ExecutablePath + "\"";
                if (RunPath.Contains("GamingUtilityUI.exe"))
                {
                    RunPath = "\"" + System.Windows.Forms.Application.ExecutablePath.Replace("GamingUtilityUI.exe", "GamingUtility.exe") + "\"";
                }
                MessageBox.Show(path);
                string args = string.Format("device={0} device_path={1} extra={2} time={3} pair={4} RunPath={5}",
                    deviceName, device_path, connectType ? "wired" : "wireless", DeviceUI.Function.MyXml.int_elapsed_time,
                    "1", RunPath);
                if (File.Exists(path))
                {
                    Process p = new Process();
                    ProcessStartInfo info = new ProcessStartInfo(path, args);
                    p.StartInfo = info;
                    p.StartInfo.UseShellExecute = true;
                    p.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
                    this.OnExit();
                    p.Start();
                }
                else
                {
                    System.Windows.MessageBox.Show("This path cannot be found...");
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("调用DeviceUpdate.exe失败");
            }
        }

        private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Moves the colour-picker thumb, clamped inside SpRGB: a left of -3 becomes 0, and with
        /// SpRGB 200 wide and the thumb 10 wide a left of 195 becomes 190. It samples Map 5 units
        /// in from the thumb's corner, shows the colour and its RGB values, and for effects tagged
        /// 1 or 2 paints the checked colour slot. The device is written only on release, in
        /// thumb1_PreviewMouseUp.
        /// </summary>
        private void DragDelta(object sender, DragDeltaEventArgs e)
        {
            double left = Canvas.GetLeft(thumb1) + e.HorizontalChange;
            double top = Canvas.GetTop(thumb1) + e.VerticalChange;
            if (left < 0)
            {
                left = 0;
            }
            if (top < 0)
            {
                top = 0;
            }
            if (left + thumb1.Width >= SpRGB.Width)
            {
                left = SpRGB.Width - thumb1.Width;
            }
            if (top + thumb1.Height >= SpRGB.Height)
            {
                top = SpRGB.Height - thumb1.Height;
            }
            // Map must already exist (built in ucDeviceUI_Loaded); its pixel grid is indexed with
            // the clamped layout coordinates.
            System.Drawing.Color getColor = Map.GetPixel((int)left + 5, (int)top + 5);

            BorColor.Background = new SolidColorBrush(Color.FromArgb(getColor.A, getColor.R, getColor.G, getColor.B));
            txt1.Text = getColor.R.ToString();
            txt2.Text = getColor.G.ToString();
            txt3.Text = getColor.B.ToString();
            Canvas.SetLeft(thumb1, left);
            Canvas.SetTop(thumb1, top);
            ListBoxItem lsb = comLightEff.SelectedItem as ListBoxItem;
            if (lsb != null)
            {
                if (lsb.Tag != null)
                {
                    if (lsb.Tag.ToString() == "1" || lsb.Tag.ToString() == "2")
                    {
                        this.LabelsList.ToList().Find(v => v.IsChecked == true).Background = this.BorColor.Background;
                    }
                }
            }
        }

        /// <summary>
        /// Once loading is done (bFlag), a picked profile is made current on the device, read back,
        /// and key functions, lighting and distances are refreshed in that order, since all three
        /// read the mPROFILE_TYPE loaded by SwitchProfile. Nothing refreshes if the device rejects
        /// the switch.
        /// </summary>
        private void comPofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (comPofile.SelectedItem != null && bFlag)
            {
                if (Device_SDK.SetCurrentProfile(mDeviceCLS.DEVICE_ID, (comPofile.SelectedItem as ProfileName).Name))
                {
                    try
                    {
                        SwitchProfile();
                        //快捷功能初始化
                        InitKeyFunction();
                        //灯光部分初始化
                        InitLight();
                        InitDistance();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Loadprofile :" + ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Shows a shared distance only when enough keys agree: value takes entry 0 of
        /// RapidTriggerTable and count tallies entries equal to it, entry 0 included. With count
        /// above 10 the slider shows value / 10, e.g. 12 keys at raw 15 give 1.5; otherwise the
        /// slider keeps its value. The same pass runs for the break distance.
        /// </summary>
        public void InitDistance()
        {
            //初始化毫米设定
            int value = 0;
            int count = 0;
            for (int j = 0; j < mPROFILE_TYPE.RapidTriggerTable.Length; j++)
            {
                if (count == 0)
                {

                    // count is 0 only on the first entry, so value stays fixed to entry 0 for the
                    // whole loop.
                    value = Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[j].cbMakeDistance);
                }
                if (count >= 0)
                {
                    if (Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[j].cbMakeDistance) == value)
                    {
                        count++;
                    }
                }
            }
            if (count > 10)
            {
                cbMakeDistance.Value = Convert.ToDouble(value / Conver_Value);
            }
            value = 0;
            count = 0;
            for (int j = 0; j < mPROFILE_TYPE.RapidTriggerTable.Length; j++)
            {
                if (count == 0)
                {

                    value = Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[j].cbBreakDistance);
                }
                if (count >= 0)
                {
                    if (Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[j].cbBreakDistance) == value)
                    {
                        count++;
                    }
                }
            }
            if (count > 10)
            {
                cbBreakDistance.Value = Convert.ToDouble(value / Conver_Value);
            }
        }

        /// <summary>
        /// Reads the selected profile from the device into mPROFILE_TYPE; callers refresh the
        /// sections afterwards. A profile must be selected.
        /// </summary>
        private void SwitchProfile()
        {
            //Profile。成员初始化

            ProfileName sItem = (comPofile.SelectedItem as ProfileName);
            mPROFILE_TYPE = Device_SDK.GetProfile(mDeviceCLS.DEVICE_ID, sItem.Name);
        }

        /// <summary>
        /// Redraws every key button from mPROFILE_TYPE.KeyTable: each starts with the default
        /// background and no tooltip, and a key whose function index differs from its own Tag is
        /// highlighted. A macro (0x98) takes the macro name as tooltip, an index with a
        /// GetFunctionName entry takes that name, otherwise the keyboard radio with the same
        /// decimal Tag supplies the text. KeyTable needs at least as many entries as
        /// KeyFunctionList.
        /// </summary>
        private void InitKeyFunction()
        {
            try
            {

                for (int i = 0; i < KeyFunctionList.Count; i++)
                {
                    this.KeyFunctionList[i].ToolTip = null;
                    this.KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555562"));
                    if (this.mPROFILE_TYPE.KeyTable[i].cbFunctionIndex != Convert.ToByte(KeyFunctionList[i].Tag))
                    {
                        // The macro is fetched from the device and kept in MACRO_DATA; the name
                        // lookup below still runs afterwards for this index.
                        if (mPROFILE_TYPE.KeyTable[i].cbFunctionIndex == 0x98)
                        {
                            MACRO_DATA = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, (byte)i,
                                this.mPROFILE_TYPE.KeyTable[i].cbFunctionIndex);
                            this.KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff7EB4EA"));
                            this.KeyFunctionList[i].ToolTip = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                        }
                        var str = string.Empty;
                        if (FunctionClass.GetFunctionName.TryGetValue(this.mPROFILE_TYPE.KeyTable[i].cbFunctionIndex, out str))
                        {
                            this.KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff7EB4EA"));
                            this.KeyFunctionList[i].ToolTip = FunctionClass.GetFunctionName[this.mPROFILE_TYPE.KeyTable[i].cbFunctionIndex];
                        }
                        else
                        {
                            var rbd = RabKeySetting.ToList().Find(v => v.Tag.ToString() == this.mPROFILE_TYPE.KeyTable[i].cbFunctionIndex.ToString());
                            if (rbd != null)
                            {
                                this.KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff7EB4EA"));
                                this.KeyFunctionList[i].ToolTip = rbd.Content.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Pushes LightInfo into the controls: the on switch (1 means on), the seven slot colours,
        /// the slot whose Tag equals cbCurrentledColorIndexe, the effect index and both level bars.
        /// cbCurrentledColorIndexe must match one slot's Tag.
        /// </summary>
        private void InitLight()
        {
            this.ckSwitchLight.IsChecked = this.mPROFILE_TYPE.LightInfo.cbLightOn == 1 ? true : false;

            for (int i = 0; i < LabelsList.Count; i++)
            {
                this.LabelsList[i].Background = new SolidColorBrush(Color.FromArgb(255, mPROFILE_TYPE.LightInfo.LedColor[i].cbRed, mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen, mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue));
            }
            this.LabelsList.ToList().Find(v => v.Tag.ToString() == this.mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe.ToString()).IsChecked = true;

            // Setting SelectedIndex raises comLightEff_SelectionChanged_1, which writes back to
            // the device only when the mouse is over the list.
            comLightEff.SelectedIndex = mPROFILE_TYPE.LightInfo.cbLightEffect;
            settingLightBrightness(this.mPROFILE_TYPE.LightInfo.cbLightBrightness);
            settingLightSpeed(this.mPROFILE_TYPE.LightInfo.cbLightSpeed);
        }

        /// <summary>
        /// Builds the full light state from the controls into mPROFILE_TYPE.LightInfo and sends it
        /// in one SettingLight call: switch state, effect index, speed and brightness from the
        /// level buttons' Tags, the checked slot's Tag, and each slot's background as RGB. A colour
        /// slot must be checked and every slot background must be a SolidColorBrush.
        /// </summary>
        private void LightSetting()
        {
            mPROFILE_TYPE.LightInfo.cbLightOn = System.Convert.ToBoolean(ckSwitchLight.IsChecked) ? (byte)0x01 : (byte)0x00;
            mPROFILE_TYPE.LightInfo.cbLightEffect = (byte)(comLightEff.SelectedIndex);
            mPROFILE_TYPE.LightInfo.cbLightSpeed = Convert.ToByte(btnSpeed.Tag);
            mPROFILE_TYPE.LightInfo.cbLightBrightness = Convert.ToByte(btnBrightness.Tag);
            var value = LabelsList.ToList().Find(v => v.IsChecked == true).Tag.ToString();
            mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe = Convert.ToByte(value);
            for (int i = 0; i < LabelsList.Count; i++)
            {

                var c = (SolidColorBrush)LabelsList[i].Background;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbRed = c.Color.R;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen = c.Color.G;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue = c.Color.B;
            }
            Device_SDK.SettingLight(mDeviceCLS.DEVICE_ID, this.mPROFILE_TYPE);
        }

        /// <summary>
        /// Makes the clicked key the assignment target and shows its current function. A function
        /// equal to the key's own Tag opens the default category (4) with the reset radio; a macro
        /// (0x98) opens category 1 and lists its steps; a function found in FunctionClass.MediaList
        /// opens the category stored there and checks the media or mouse radio whose hex Tag
        /// matches; any other index is matched against the decimal keyboard radios and opens
        /// category 2.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            Applybtn = sender as RadioButton;
            byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => { return v == Applybtn; }));

            if (mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex != Convert.ToByte(KeyFunctionList[keyIndex].Tag))
            {
                if (mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex == 0x98)
                {
                    try
                    {
                        this.list_Functon.SelectedIndex = 1;
                        MACRO_DATA = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID,
                            keyIndex, this.mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex);
                        this.ShowMacroList(MACRO_DATA);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    int idx = 0;
                    if (DeviceUI.Function.FunctionClass.MediaList.TryGetValue(mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex, out idx))
                    {
                        list_Functon.SelectedIndex = idx;
                        // Media and mouse Tags are compared after a base-16 parse, so 0xB5 in
                        // KeyTable matches a Tag of "B5".
                        if (RabMediaList.Exists((RadioButton v) => { return Convert.ToByte(v.Tag.ToString(), 16) == this.mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex; }))
                        {
                            unCheck(RabMediaList.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex.ToString()));
                            RabMediaList.Find((RadioButton v) => { return Convert.ToByte(v.Tag.ToString(), 16) == this.mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex; }).IsChecked = true;
                        }
                        if (RabMouseList.Exists((RadioButton v) => { return Convert.ToByte(v.Tag.ToString(), 16) == this.mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex; }))
                        {
                            unCheck(RabMouseList.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex.ToString()));
                            RabMouseList.Find((RadioButton v) => { return Convert.ToByte(v.Tag.ToString(), 16) == this.mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex; }).IsChecked = true;
                        }
                    }
                    else if (RabKeySetting.ToList().Exists((RadioButton v) => { return v.Tag.ToString() == mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex.ToString(); }))
                    {
                        this.list_Functon.SelectedIndex = 2;
                        this.unCheck(RabKeySetting.ToList().Find(v => v.Tag.ToString() == this.mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex.ToString()));
                        RabKeySetting.ToList().Find(v => v.Tag.ToString() == this.mPROFILE_TYPE.KeyTable[keyIndex].cbFunctionIndex.ToString()).IsChecked = true;
                    }
                }
            }
            else
            {
                this.list_Functon.SelectedIndex = 4;
                unCheck(rbKeyReset);
                rbKeyReset.IsChecked = true;
            }
        }




        /// <summary>
        /// Shows a macro for the selected key: checks rbMacro, fills name and ID, sets the repeat
        /// option from cbFlag, selects the stored macro with the same name, and turns each nonzero
        /// key entry into a press or release item with an optional delay item. A macro with no key
        /// entries leaves the view unchanged.
        /// </summary>
        public void ShowMacroList(MacroAPI.MACRO_DATA_EX MACRO_DATA)
        {
            if (MACRO_DATA.MacroData.Data.KeyTable.Length > 0)
            {
                unCheck(this.rbMacro);
                this.rbMacro.IsChecked = true;
                this.labRunCount.Text = "1";
                Macro macro = new Macro();
                lbMacroName.Text = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                lbMacroName.Tag = BitCalc.GetStrID(MACRO_DATA.Head.szMacroID);
                macro.MacroID = lbMacroName.Tag.ToString();
                macro.Name = lbMacroName.Text;
                // cbFlag 254 selects ck1, 255 selects ck2, and any other value is a run count
                // shown in labRunCount.
                if (MACRO_DATA.MacroData.Data.cbFlag == 254)
                {
                    ck1.IsChecked = true;
                }
                else if (MACRO_DATA.MacroData.Data.cbFlag == 255)
                {
                    ck2.IsChecked = true;
                }
                else
                {
                    ckRunCoun.IsChecked = true;
                    labRunCount.Text = MACRO_DATA.MacroData.Data.cbFlag.ToString();
                }
                macro.MacroItemList = new ObservableCollection<Macro.MacroUIItem>();
                this.lb_Macro.ItemsSource = macro.MacroItemList;
                // Selecting the stored macro raises lb_ApplyMacro_SelectionChanged, which writes
                // only if CheckMacro finds it differs from the device's copy.
                for (int i = 0; i < lb_ApplyMacro.Items.Count; i++)
                {
                    if ((lb_ApplyMacro.Items[i] as MacroData).Name == lbMacroName.Text)
                    {
                        lb_ApplyMacro.SelectedIndex = i;
                        break;
                    }
                }
                for (int T = 0; T < MACRO_DATA.MacroData.Data.KeyTable.Length; T++)
                {
                    // Entries with a zero key code are skipped.
                    if (MACRO_DATA.MacroData.Data.KeyTable[T].cbVkCode > 0)
                    {
                        byte KeyValue = MACRO_DATA.MacroData.Data.KeyTable[T].cbVkCode;
                        // Display text comes from the CODE_xx column of the key table, xx being
                        // the key code in two hex digits, so 0x1E reads CODE_1E.
                        string ItemTxt = KeyValue == 0 ? "" : WinSDK.DataTable.Rows[0]["CODE_" + KeyValue.ToString("X2")].ToString();
                        // The word packs the key state in bit 15 and the delay in the low 15 bits,
                        // counted in steps of 5: 0x8004 gives state 1 (pressed) and 4 * 5 = 20,
                        // while 0x0001 gives state 0 (released) and 5.
                        ushort delayTime = (ushort)((MACRO_DATA.MacroData.Data.KeyTable[T].wHeigSpanTime_LowKeyState & 0x7fff) * 5);
                        byte KeyState = (byte)((MACRO_DATA.MacroData.Data.KeyTable[T].wHeigSpanTime_LowKeyState >> 15) & 0x0001);
                        if (KeyState == 1)
                        {
                            macro.MacroItemList.Add(new Macro.MacroUIItem
                            {
                                ID = macro.MacroItemList.Count,
                                ItemType = Internationalization.FindString("Utility.Macro.Pressed"),
                                ItemAction = "KeyDown",
                                KeyCode = KeyValue,
                                ItemTxt = ItemTxt,
                            });

                            // Delays of 5 or less add no delay item, so 0x0001 yields only a
                            // release item.
                            if (delayTime > 5)
                            {
                                macro.MacroItemList.Add(new Macro.MacroUIItem
                                {
                                    ID = macro.MacroItemList.Count,
                                    ItemType = Internationalization.FindString("Utility.Macro.ms"),
                                    ItemAction = "Delay",
                                    ItemTxt = delayTime.ToString(),
                                    Delay = delayTime
                                });
                            }
                        }
                        if (KeyState == 0)

                        {
                            macro.MacroItemList.Add(new Macro.MacroUIItem
                            {
                                ID = macro.MacroItemList.Count,
                                ItemType = Internationalization.FindString("Utility.Macro.Released"),
                                ItemAction = "KeyUp",
                                KeyCode = KeyValue,
                                ItemTxt = ItemTxt,
                            });
                            if (delayTime > 5)
                            {
                                macro.MacroItemList.Add(new Macro.MacroUIItem
                                {
                                    ID = macro.MacroItemList.Count,
                                    ItemType = Internationalization.FindString("Utility.Macro.ms"),
                                    ItemAction = "Delay",
                                    ItemTxt = delayTime.ToString(),
                                    Delay = delayTime
                                });
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Applies the repeat option to MACRO_DATA and writes it to the selected key as function
        /// 0x98. The run count is capped at 0xFD (253) so it stays below the 254 and 255 modes; a
        /// count of 300 is sent as 253. Applybtn must be set.
        /// </summary>
        private void btnStartMacro_Click(object sender, RoutedEventArgs e)
        {
            if (ck1.IsChecked == true)
                MACRO_DATA.MacroData.Data.cbFlag = 254;
            if (ck2.IsChecked == true)
                MACRO_DATA.MacroData.Data.cbFlag = 255;
            if (ckRunCoun.IsChecked == true)
                MACRO_DATA.MacroData.Data.cbFlag = (byte)Math.Min(Convert.ToInt32(labRunCount.Text), 0xFD);

            byte CheckKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => { return v == Applybtn; }));
            if (Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, CheckKeyIndex, 0x98, MACRO_DATA))
            {
                Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff7EB4EA"));
                this.mPROFILE_TYPE.KeyTable[CheckKeyIndex].cbFunctionIndex = 0x98;
                MessageBox.Show("修改成功");
            }
            else
            {
                MessageBox.Show("修改失败");
            }
        }
        /// <summary>
        /// Loads every stored macro into lb_ApplyMacro through a fresh MacroSDK, which
        /// lb_ApplyMacro_SelectionChanged also uses to fetch the chosen macro.
        /// </summary>
        private void InitMacro()
        {
            macroSDK = new MacroSDK();
            lb_ApplyMacro.ItemsSource = macroSDK.Get_MACRO_DATA_EX_All();
        }
        /// <summary>
        /// 初始控件
        /// </summary>
        public void InitControl()
        {
            // Shows the firmware button and the macro category only when their settings read
            // exactly "True".
            if (Config_Common.Get_KeyValue("FWProgram") == "True")
            {
                lbShow.Visibility = Visibility.Visible;
            }
            else
            {
                lbShow.Visibility = Visibility.Collapsed;
            }
            if (Config_Common.Get_KeyValue("Macro_Flag") == "True")
            {
                MacroItem.Visibility = Visibility.Visible;
            }
            else
            {
                MacroItem.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// On load: applies config visibility, loads macros, hooks DPI changes and copies the
        /// colour-picker image into a 32bpp premultiplied Bitmap so GetPixel can sample it. Pixels
        /// are copied straight into the locked bitmap memory, one stride per row. A failure is
        /// shown and Map stays unassigned.
        /// </summary>
        private void ucDeviceUI_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitControl();
                InitMacro();
                Application.Current.MainWindow.DpiChanged += MainWindow_DpiChanged;
                var bs = (BitmapSource)ii.Source;
                Bitmap bp = new Bitmap(bs.PixelWidth, bs.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                System.Drawing.Imaging.BitmapData bd = bp.LockBits(new Rectangle(System.Drawing.Point.Empty, bp.Size),
                    System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                bs.CopyPixels(Int32Rect.Empty, bd.Scan0, bd.Height * bd.Stride, bd.Stride);
                bp.UnlockBits(bd);
                Map = bp;
            }
            catch (Exception ex)
            {
                MessageBox.Show("LoadMap:" + ex.ToString());
            }
        }

        /// <summary>
        /// Shared by the profile edit and delete buttons, whose Tag is the profile name. Edit opens
        /// the rename dialog on the bound list; delete removes any profile but the selected one
        /// from the list and then from the device, and refuses the selected one with a message.
        /// </summary>
        private void edit_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn.Name == "edit")
            {
                EditProfileName ep = new EditProfileName(comPofile, mDeviceCLS.DEVICE_ID, btn.Tag.ToString(),
                    (ObservableCollection<ProfileName>)this.comPofile.ItemsSource);
                ep.Owner = System.Windows.Application.Current.MainWindow;
                ep.ShowDialog();
            }
            else
            {
                if ((comPofile.SelectedItem as ProfileName).Name != btn.Tag.ToString())
                {
                    ObservableCollection<ProfileName> temp = (ObservableCollection<ProfileName>)this.comPofile.ItemsSource;
                    var PFName = temp.ToList().Find(v => v.Name == btn.Tag.ToString());
                    temp.Remove(PFName);
                    Device_SDK.DeleteProfile(mDeviceCLS.DEVICE_ID, btn.Tag.ToString());
                }
                else
                {
                    MsgBox MsgBox = new MsgBox(Internationalization.FindString("Utility.Profile.NoCanTitile"));
                    MsgBox.ShowDialog();
                }
            }

        }


        /// <summary>
        /// Adds a profile with the first free localised name: tries numbers 1 to 100 against
        /// ConventName and takes the smallest Index from 0 to 99 not in use. With Profile 1 and 2
        /// taken and indices 0 and 1 used, it creates Profile 3 at Index 2. If all 100 names are
        /// taken nothing happens.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ProfileName> temp = (ObservableCollection<ProfileName>)this.comPofile.ItemsSource;

            for (int i = 1; i <= 100; i++)
            {
                var ProfileNameNew = string.Format(Internationalization.FindString("Utility.Profile.Profile"), i);
                if (temp.ToList().Exists(v => v.ConventName == ProfileNameNew))
                {
                    continue;
                }
                else
                {
                    int AddIndex = 0;
                    for (int j = 0; j < 100; j++)
                    {
                        if (!temp.ToList().Exists(v => v.Index == j))
                        {
                            AddIndex = j;
                            break;
                        }
                    }
                    var prfileAdd = new ProfileName()
                    {
                        Index = AddIndex,
                        Name = ProfileNameNew,
                        ConventName = ProfileNameNew,
                        Add = Visibility.Collapsed,
                        ShowTxt = Visibility.Visible,
                        Edit = Visibility.Visible,
                        Delete = Visibility.Visible,
                    };
                    if (Device_SDK.AddProfile(mDeviceCLS.DEVICE_ID, prfileAdd.Name))
                    {
                        // Inserted before the last item, so that item stays at the end.
                        temp.Insert(temp.Count - 1, prfileAdd);
                        comPofile.ItemsSource = temp;
                    }
                    else
                    {
                        MessageBox.Show("新增失败");
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Outside per-key mode, hovering the make slider shows each key's stored make distance on
        /// its checkbox (raw 15 shows as 1.5, rounded to two places) and disables the boxes; the
        /// MouseLeave handler enables them again.
        /// </summary>
        private void cbMakeDistance_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    KeySettingList[i].Tag = Math.Round((mPROFILE_TYPE.RapidTriggerTable[i].cbMakeDistance / Conver_Value), 2);
                    KeySettingList[i].IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Same as the make slider, for break distances.
        /// </summary>
        private void cbBreakDistance_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    KeySettingList[i].Tag = Math.Round((mPROFILE_TYPE.RapidTriggerTable[i].cbBreakDistance / Conver_Value), 2);
                    KeySettingList[i].IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Re-enables the key boxes only when per-key mode is off, the same condition under which
        /// MouseEnter disabled them.
        /// </summary>
        private void cbMakeDistance_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                foreach (CheckBox c in KeySettingList)
                {
                    c.IsEnabled = true;
                }
            }
        }

        private void cbBreakDistance_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                foreach (CheckBox c in KeySettingList)
                {
                    c.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Toggles per-key mode; switching it off also clears every key selection. The event is
        /// marked handled so it goes no further up the tree.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (ckSetting.IsChecked == true)
            {
                ckSetting.IsChecked = false;
                foreach (CheckBox c in KeySettingList)
                {
                    c.IsChecked = false;
                }
            }
            else
            {
                ckSetting.IsChecked = true;
            }
        }

        /// <summary>
        /// Switching the mode checkbox off clears all key selections, like Grid_MouseDown.
        /// </summary>
        private void ckSetting_Click(object sender, RoutedEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                foreach (CheckBox c in KeySettingList)
                {
                    c.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Calls All_RestoreFactory with code 3, waits half a second, rereads the profile, then
        /// resets the sliders and key selections.
        /// </summary>
        private void btnallnocheck_Click(object sender, RoutedEventArgs e)
        {
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, 3))
            {
                Thread.Sleep(500);
                SwitchProfile();
                InitcbMakeDistance();
            }
        }

        /// <summary>
        /// Writes the make slider on release. In per-key mode, and only while the slider has focus,
        /// it sends one entry per checked key with both slider values and the key's index, then
        /// updates each checked key's Tag and local make distance on success. Outside per-key mode
        /// it sends both values for all keys and updates the local table for every checkbox.
        /// </summary>
        private void cbMakeDistance_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ckSetting != null)
            {
                if (ckSetting.IsChecked == true)
                {
                    if (cbMakeDistance.IsFocused)
                    {

                        var tempList = KeySettingList.FindAll(v => v.IsChecked == true);
                        // The table holds 68 entries; only the first tempList.Count are filled and
                        // that count is passed along.
                        RAPID_TRIGGER_TRANSLATE_INFO[] Table = new RAPID_TRIGGER_TRANSLATE_INFO[68];
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            // Slider to raw: 1.5 * 10 = 15; the byte cast truncates, so 1.55 gives
                            // 15.
                            Table[i].Data.cbMakeDistance = (byte)(cbMakeDistance.Value * Conver_Value);
                            Table[i].Data.cbBreakDistance = (byte)(cbBreakDistance.Value * Conver_Value);
                            Table[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                        }
                        if (Device_SDK.SetTRIGGER_TRANSLATE(mDeviceCLS.DEVICE_ID, Table, (byte)tempList.Count))
                        {
                            foreach (CheckBox checkBox in tempList)
                            {
                                checkBox.Tag = cbMakeDistance.Value.ToString();
                                var index = (byte)KeySettingList.FindIndex(v => v == checkBox);
                                mPROFILE_TYPE.RapidTriggerTable[index].cbMakeDistance = (byte)(cbMakeDistance.Value * Conver_Value);
                            }
                        }
                    }
                }
                else
                {
                    if (Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID,
                        (byte)(cbMakeDistance.Value * Conver_Value), (byte)(cbBreakDistance.Value * Conver_Value)))
                    {
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            mPROFILE_TYPE.RapidTriggerTable[i].cbMakeDistance = (byte)(cbMakeDistance.Value * Conver_Value);
                            mPROFILE_TYPE.RapidTriggerTable[i].cbBreakDistance = (byte)(cbBreakDistance.Value * Conver_Value);
                            KeySettingList[i].Tag = cbMakeDistance.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the make handler for the break slider, with the same per-key and all-keys
        /// paths, storing break values in the Tags and local table.
        /// </summary>
        private void cbBreakDistance_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ckSetting != null)
            {
                if (ckSetting.IsChecked == true)
                {
                    if (cbBreakDistance.IsFocused)
                    {

                        var tempList = KeySettingList.FindAll(v => v.IsChecked == true);
                        RAPID_TRIGGER_TRANSLATE_INFO[] Table = new RAPID_TRIGGER_TRANSLATE_INFO[68];
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            Table[i].Data.cbMakeDistance = (byte)(cbMakeDistance.Value * Conver_Value);
                            Table[i].Data.cbBreakDistance = (byte)(cbBreakDistance.Value * Conver_Value);
                            Table[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                        }
                        if (Device_SDK.SetTRIGGER_TRANSLATE(mDeviceCLS.DEVICE_ID, Table, (byte)tempList.Count))
                        {
                            foreach (CheckBox checkBox in tempList)
                            {
                                checkBox.Tag = cbBreakDistance.Value.ToString();
                                var index = (byte)KeySettingList.FindIndex(v => v == checkBox);
                                mPROFILE_TYPE.RapidTriggerTable[index].cbBreakDistance = (byte)(cbBreakDistance.Value * Conver_Value);
                            }
                        }
                    }
                }
                else
                {
                    if (Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID,
                        (byte)(cbMakeDistance.Value * Conver_Value), (byte)(cbBreakDistance.Value * Conver_Value)))
                    {
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            mPROFILE_TYPE.RapidTriggerTable[i].cbMakeDistance = (byte)(cbMakeDistance.Value * Conver_Value);
                            mPROFILE_TYPE.RapidTriggerTable[i].cbBreakDistance = (byte)(cbBreakDistance.Value * Conver_Value);
                            KeySettingList[i].Tag = cbBreakDistance.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Toggling the light switch resends the whole light state.
        /// </summary>
        private void ckSwitchLight_Click(object sender, RoutedEventArgs e)
        {

            LightSetting();
        }

        /// <summary>
        /// The speed and brightness sliders write on mouse release.
        /// </summary>
        private void sldLightSpeed_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

        private void sldLightBrighines_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

        /// <summary>
        /// Dragging only previews the colour; releasing the thumb writes it.
        /// </summary>
        private void thumb1_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

        /// <summary>
        /// Clicking the colour image jumps the thumb to the click point, clamped as in DragDelta,
        /// samples the colour 5 units in, and for effects tagged 1 or 2 paints the checked slot and
        /// writes at once.
        /// </summary>
        private void ii_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point point = e.GetPosition(ii);
            var left = point.X;
            var top = point.Y;
            if (left < 0)
            {
                left = 0;
            }
            if (top < 0)
            {
                top = 0;
            }
            if (left + thumb1.Width >= SpRGB.Width)
            {
                left = SpRGB.Width - thumb1.Width;
            }
            if (top + thumb1.Height >= SpRGB.Height)
            {
                top = SpRGB.Height - thumb1.Height;
            }
            System.Drawing.Color getColor = Map.GetPixel((int)left + 5, (int)top + 5);

            BorColor.Background = new SolidColorBrush(Color.FromArgb(getColor.A, getColor.R, getColor.G, getColor.B));
            txt1.Text = getColor.R.ToString();
            txt2.Text = getColor.G.ToString();
            txt3.Text = getColor.B.ToString();
            Canvas.SetLeft(thumb1, left);
            Canvas.SetTop(thumb1, top);
            ListBoxItem lsb = comLightEff.SelectedItem as ListBoxItem;
            if (lsb != null)
            {
                if (lsb.Tag != null)
                {
                    if (lsb.Tag.ToString() == "1" || lsb.Tag.ToString() == "2")
                    {
                        this.LabelsList.ToList().Find(v => v.IsChecked == true).Background = this.BorColor.Background;
                        this.LightSetting();
                    }
                }
            }
        }


        /// <summary>
        /// Stores the level in LightInfo and on btnBrightness, then fills the bar upward: boxes
        /// with Tag at or below the level are checked, so level 2 with Tags 0 to 4 checks 0, 1 and
        /// 2. Nothing is sent to the device.
        /// </summary>
        public void settingLightBrightness(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightBrightness = lv;
            btnBrightness.Tag = lv;
            if (radiosBrightness.Count > 0)
            {

                foreach (var ck in radiosBrightness)
                {
                    if (Convert.ToInt16(ck.Tag) <= lv)
                    {
                        ck.IsChecked = true;
                    }
                    else
                    {
                        ck.IsChecked = false;
                    }
                }
            }
        }
        /// <summary>
        /// Speed fills the other way: boxes with Tag at or above the level are checked, so level 2
        /// with Tags 0 to 4 checks 2, 3 and 4.
        /// </summary>
        public void settingLightSpeed(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightSpeed = lv;
            btnSpeed.Tag = lv;
            if (radiosSpeed.Count > 0)
            {

                foreach (var ck in radiosSpeed)
                {
                    if (Convert.ToInt16(ck.Tag) >= lv)
                    {
                        ck.IsChecked = true;
                    }
                    else
                    {
                        ck.IsChecked = false;
                    }
                }
            }
        }


        /// <summary>
        /// Collects a grid's level checkboxes when it loads: the grid named g supplies speed boxes,
        /// any other grid brightness boxes. Each load clears that list, attaches the click handler
        /// and redraws both bars from LightInfo.
        /// </summary>
        private void G_Loaded(object sender, RoutedEventArgs e)
        {
            if ((sender as Grid).Name == "g")
            {
                radiosSpeed.Clear();
                foreach (object obj in (sender as Grid).Children)
                {
                    if (obj is CheckBox)
                    {
                        var ck = obj as CheckBox;
                        ck.Click += new RoutedEventHandler(SpeedCheckBox_Click);
                        radiosSpeed.Add(ck);
                    }
                }
            }
            else
            {
                radiosBrightness.Clear();
                foreach (object obj2 in (sender as Grid).Children)
                {
                    if (obj2 is CheckBox)
                    {
                        var ck = (obj2 as CheckBox);
                        ck.Click += new RoutedEventHandler(BrightnessCheckBox_Click);
                        radiosBrightness.Add(ck);
                    }
                }
            }

            InitLightSpeedBright(mPROFILE_TYPE.LightInfo.cbLightSpeed, mPROFILE_TYPE.LightInfo.cbLightBrightness);
        }

        /// <summary>
        /// Clicking a speed box sets btnSpeed.Tag to its level, checks it and every box with a
        /// higher Tag, then sends the light state.
        /// </summary>
        private void SpeedCheckBox_Click(object sender, RoutedEventArgs e)
        {
            var tag = Convert.ToInt16(((CheckBox)sender).Tag);
            btnSpeed.Tag = tag;
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                radiosSpeed[i].IsChecked = false;
            }
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                var checkTag = Convert.ToInt16(radiosSpeed[i].Tag);
                if (tag <= checkTag)
                {
                    radiosSpeed[i].IsChecked = true;
                }
            }
            LightSetting();
        }

        /// <summary>
        /// Clicking a brightness box checks it and every box with a lower Tag, then sends the light
        /// state.
        /// </summary>
        private void BrightnessCheckBox_Click(object sender, RoutedEventArgs e)
        {
            var tag = Convert.ToInt16(((CheckBox)sender).Tag);
            btnBrightness.Tag = tag;
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                radiosBrightness[i].IsChecked = false;
            }
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                var checkTag = Convert.ToInt16(radiosBrightness[i].Tag);
                if (tag >= checkTag)
                {
                    radiosBrightness[i].IsChecked = true;
                }
            }
            LightSetting();
        }

        /// <summary>
        /// Redraws both level bars with the same rules as the click handlers and stores the levels
        /// as Int16 in the buttons' Tags, which LightSetting converts back to bytes.
        /// </summary>
        public void InitLightSpeedBright(byte speed, byte bright)
        {
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                radiosSpeed[i].IsChecked = false;
            }
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                radiosBrightness[i].IsChecked = false;
            }
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                var checkTag = Convert.ToByte(radiosSpeed[i].Tag);
                if (checkTag >= speed)
                {
                    radiosSpeed[i].IsChecked = true;
                }
            }

            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                var checkTag = Convert.ToByte(radiosBrightness[i].Tag);
                if (checkTag <= bright)
                {
                    radiosBrightness[i].IsChecked = true;
                }
            }
            btnSpeed.Tag = Convert.ToInt16(speed);
            btnBrightness.Tag = Convert.ToInt16(bright);
        }

        /// <summary>
        /// Adapts the controls to the effect's Tag: 0 shows speed without the colour picker and
        /// widens both level bars to 400, 1 shows speed and the picker with 120-wide bars, 2 shows
        /// only the picker. The speed label follows btnSpeed's visibility.
        /// </summary>
        private void comLightEff_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (comLightEff.SelectedIndex >= 0)
            {
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "0")
                {
                    btnSpeed.Visibility = Visibility.Visible;
                    SpRGB.Visibility = Visibility.Collapsed;
                    btnSpeed.Width = 400;
                    btnBrightness.Width = 400;
                }
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "1")
                {
                    btnSpeed.Visibility = Visibility.Visible;
                    btnSpeed.Width = 120;
                    btnBrightness.Width = 120;
                    SpRGB.Visibility = Visibility.Visible;
                }
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "2")
                {
                    btnSpeed.Visibility = Visibility.Collapsed;
                    SpRGB.Visibility = Visibility.Visible;
                    btnSpeed.Width = 120;
                    btnBrightness.Width = 120;
                }
                lb_Speed.Visibility = btnSpeed.Visibility;
            }
            // Selections made in code, as from InitLight or the device callback, happen without
            // the mouse over the list, so only a user's pick is written back.
            if (comLightEff.IsMouseOver == true)
            {
                //防止修改闪烁
                LightSetting();
            }
        }

        /// <summary>
        /// Assigns the chosen stored macro to the selected key: the stored copy is compared with
        /// what the device holds for that key and written as function 0x98 only when they differ.
        /// On success it becomes MACRO_DATA, the key is highlighted with the macro name and the
        /// steps are shown. Negative indices, raised when unCheck clears the selection, do nothing.
        /// </summary>
        private void lb_ApplyMacro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Applybtn != null)
            {
                byte CheckKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => { return v == Applybtn; }));
                if (lb_ApplyMacro.SelectedIndex >= 0)
                {
                    var tempID = lb_ApplyMacro.SelectedItem as MacroData;
                    var id = tempID.ID.ToString();
                    var FirstMacro = macroSDK.Get_MACRO_DATA_EX(id);
                    var DEVMacro = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID,
                        CheckKeyIndex, this.mPROFILE_TYPE.KeyTable[CheckKeyIndex].cbFunctionIndex);
                    if (CheckMacro(DEVMacro, FirstMacro))
                    {
                        if (Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, CheckKeyIndex, 0x98, FirstMacro))
                        {
                            MACRO_DATA = FirstMacro;
                            rbMacro.IsChecked = true;
                            unCheck(rbMacro);
                            Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff7EB4EA"));
                            Applybtn.ToolTip = tempID.Name;
                            this.mPROFILE_TYPE.KeyTable[CheckKeyIndex].cbFunctionIndex = 0x98;
                            ShowMacroList(FirstMacro);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when size, name, ID, repeat flag and key entries all match, and true
        /// when anything differs.
        /// </summary>
        public bool CheckMacro(MacroAPI.MACRO_DATA_EX DeviceMacro, MacroAPI.MACRO_DATA_EX localMacro)
        {
            bool Flag = true;
            if (localMacro.MacroData.Head.wSize == DeviceMacro.MacroData.Head.wSize &&
             localMacro.MacroData.Head.chName.SequenceEqual(DeviceMacro.MacroData.Head.chName) &&
             localMacro.Head.szMacroID.SequenceEqual(DeviceMacro.Head.szMacroID) &&
             localMacro.MacroData.Data.cbFlag == DeviceMacro.MacroData.Data.cbFlag &&
             localMacro.MacroData.Data.KeyTable.SequenceEqual(DeviceMacro.MacroData.Data.KeyTable))
            {
                Flag = false;
            }
            return Flag;
        }

        /// <summary>
        /// Code 2 is followed by a lighting refresh; the half-second wait comes before the profile
        /// is reread.
        /// </summary>
        private void btnLightReset_Click(object sender, RoutedEventArgs e)
        {
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, 2))
            {
                Thread.Sleep(500);
                SwitchProfile();
                InitLight();
            }
        }

        /// <summary>
        /// Code 1 is followed by a key-function refresh and a return to the default category with
        /// the reset radio checked.
        /// </summary>
        private void btnDIYReset_Click(object sender, RoutedEventArgs e)
        {
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, 1))
            {
                Thread.Sleep(500);
                SwitchProfile();
                InitKeyFunction();
                lbMacroName.Text = "";
                lbMacroName.Tag = null;
                list_Functon.SelectedIndex = 4;
                rbKeyReset.IsChecked = true;
                unCheck(rbKeyReset);
            }
        }

        /// <summary>
        /// Swallows keyboard input so arrow keys cannot change the selected profile, which would
        /// switch the device profile.
        /// </summary>
        private void comPofile_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;
        }
    }
}
