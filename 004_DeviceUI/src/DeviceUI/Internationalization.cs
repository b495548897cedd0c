/*
 * Loads the app's language resource dictionaries and switches the WPF application to one of them.
 * Initialize scans the application's merged dictionaries for sources whose path contains an
 * "i18n/" culture segment. It moves each match into CultureList, keyed by culture name, and
 * removes it from the merged collection. It then picks a culture, from the "force_cultrue" app
 * setting if present or else the current UI culture, and passes it to Install. Install adds the
 * chosen dictionary back, with "en" as the base beneath it. FindString then resolves keys against
 * whatever is merged at that point.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Globalization;

namespace DeviceUI
{
    class Internationalization
    {
        /// <summary>
        /// Holds the culture name last chosen in Install, or "zh-Hans" when the requested culture
        /// is zh-CN.
        /// </summary>
        public static string CurrentFont = string.Empty;
        public static string Ja = "Meiryo UI";
        private Internationalization()
        {
            this.CurrentCultureName = "none";
            this.CultureList = new Dictionary<string, ResourceDictionary>();
        }

        public static Internationalization Instance { get; } = new Internationalization();

        public string CurrentCultureName { get; private set; }

        public Dictionary<string, ResourceDictionary> CultureList { get; private set; }

        public void Initialize()
        {
            // This is the live collection, so the Remove calls below change the application's
            // resources directly.
            System.Collections.ObjectModel.Collection<ResourceDictionary> mergedDictionary = Application.Current.Resources.MergedDictionaries;

            // For a source such as "i18n/ja-JP.xaml", group 1 is "ja" and group 2 is "JP", giving
            // "ja-JP". For "i18n/en.xaml", group 2 is empty and the name is just "en".
            var regex = new Regex(@"i18n/([a-zA-Z]+)-?([a-zA-Z]+)?", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            foreach (var e in mergedDictionary)
            {
                if (e.Source != null)
                {
                    var path = e.Source.OriginalString;
                    foreach (var result in regex.Matches(path))
                    {
                        var groups = ((Match)result).Groups;
                        var cultureName = string.Format("{0}-{1}", groups[1], groups[2]);
                        if (groups[2].ToString() == "")
                        {
                            cultureName = string.Format("{0}", groups[1]);
                        }
                        // A second dictionary that yields the same culture name makes Add throw.
                        this.CultureList.Add(cultureName, e);
                    }
                }
            }
            foreach (var e in this.CultureList)
            {
                mergedDictionary.Remove(e.Value);
            }

            CultureInfo mainCulture = CultureInfo.CurrentUICulture;

            // An unknown culture name in the setting makes GetCultureInfo throw, which falls back
            // to the current UI culture.
            try
            {
                var defaultCulture = System.Configuration.ConfigurationManager.AppSettings.Get("force_cultrue");
                if (defaultCulture != null)
                {
                    mainCulture = CultureInfo.GetCultureInfo(defaultCulture);
                }
                else
                {
                    mainCulture = CultureInfo.CurrentUICulture;
                }
            }
            catch (Exception)
            {
                mainCulture = CultureInfo.CurrentUICulture;
            }

            this.Install(mainCulture);
        }

        /// <summary>
        /// Chooses a dictionary in this order: an exact match on culture.Name, then the zh-CN
        /// override, then the nearest listed parent culture, then "en".
        /// </summary>
        void Install(CultureInfo culture)
        {
            string targetCultureName = null;
            //遍历程序支持的语言，测试系统语言设置是否存在相关的支持
            if (this.CultureList.ContainsKey(culture.Name))
            {
                targetCultureName = culture.Name;

                CurrentFont = culture.Name;
            }
            if (culture.Name == "zh-CN")
            {
                CurrentFont = "zh-Hans";
                targetCultureName = CurrentFont;
            }
            if (targetCultureName == null)
            {
                var tempCulture = culture;
                // Walks parents until the invariant culture, whose Name is "", is reached. For
                // example, "ja-JP" with no exact entry tries "ja" next.
                while(tempCulture.Parent.Name != "")
                {
                    tempCulture = tempCulture.Parent;
                    if (this.CultureList.ContainsKey(tempCulture.Name))
                    {
                        targetCultureName = tempCulture.Name;
                        break;
                    }
                }
            }
            if (targetCultureName == null)
            {
                targetCultureName = "en";
            }

            System.Collections.ObjectModel.Collection<ResourceDictionary> mergedDictionary = Application.Current.Resources.MergedDictionaries;
            if (targetCultureName != "en" && this.CultureList.ContainsKey("en"))
            {
                // "en" goes first so that the target dictionary inserted after it wins for any key
                // defined in both, while keys missing from the target still resolve from English.
                mergedDictionary.Insert(0,this.CultureList["en"]);
            }
            mergedDictionary.Insert(1,this.CultureList[targetCultureName]);

            this.CurrentCultureName = targetCultureName;
        }

        public static string FindString(string key)
        {
            try
            {
                // Any lookup failure, such as a missing key, lands in the catch and returns the
                // key itself, so callers always get a string.
                return Application.Current.FindResource(key).ToString().Replace("\\","");
            }
            catch(Exception)
            {
                return key;
            }
        }


    }
}
