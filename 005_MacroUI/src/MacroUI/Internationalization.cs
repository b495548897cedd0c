/*
 * Chooses the interface language at startup and looks up localized strings. Initialize must run
 * once after the application's resources are loaded. It moves every merged dictionary whose source
 * path contains an i18n/<culture> segment into CultureList, then Install puts back Simplified
 * Chinese as a base with the chosen language on top. WPF searches later merged dictionaries first,
 * so keys missing from the chosen language fall back to the zh-Hans strings. FindString then
 * resolves keys against the application's resources.
 */
namespace MacroUI
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows;

    public class Internationalization
    {
        #region - Propertys -
        /// <summary>
        /// The one shared instance, created by the static constructor; the private constructor
        /// keeps other code from making more.
        /// </summary>
        public static Internationalization Instance { get; }
       
        /// <summary>
        /// Set by Install only when the culture matches a dictionary exactly, and then published as
        /// the CultureName resource.
        /// </summary>
        public static String CurrentFont = string.Empty;
        public static  String Ja= "Meiryo UI";
        public string CurrentCultureName { get; private set; }

        public Dictionary<string, ResourceDictionary> CultureList { get; private set; }

        #endregion - Propertys -

        #region - Method -
        private Internationalization()
        {
            this.CurrentCultureName = "none";
            this.CultureList = new Dictionary<string, ResourceDictionary>();
        }

        static Internationalization()
        {
            Instance = new Internationalization();
        }

        public void Initialize()
        {
            System.Collections.ObjectModel.Collection<ResourceDictionary> resDictionary = Application.Current.Resources.MergedDictionaries;
            Regex regex = new Regex("i18n/([a-zA-Z]+)-?([a-zA-Z]+)?", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            
            foreach (ResourceDictionary res in resDictionary)
            {
                if (res.Source != null)
                {
                    string source = res.Source.OriginalString;

                    MatchCollection matches = regex.Matches(source);
                    foreach (Match m in matches)
                    {
                        System.Text.RegularExpressions.GroupCollection mclist = m.Groups;

                        // For a source such as i18n/zh-Hans.xaml the groups are zh and Hans,
                        // giving the key zh-Hans; for i18n/en.xaml the second group is empty and
                        // the key is just en.
                        string key = string.Format("{0}-{1}", mclist[1], mclist[2]);
                        if (mclist[2].ToString() == "")
                        {
                            key = string.Format("{0}", mclist[1]);
                        }

                        // Add throws if two dictionaries yield the same key, so each language may
                        // appear only once.
                        this.CultureList.Add(key, res);
                    }
                }
            }

            foreach (var item in this.CultureList)
            {

                // After this no language dictionary is active until Install inserts the ones it
                // picks.
                resDictionary.Remove(item.Value);
            }
          
            // 如果匹配系统文化，使用系统文化
            // 如果不匹配系统文化，使用中文

            CultureInfo cultureinfo = CultureInfo.CurrentUICulture;
            try
            {
                // A missing setting gives null and an unknown name is not a culture; either makes
                // GetCultureInfo throw, and the catch falls back to the system UI culture.
                var culture = ConfigurationManager.AppSettings.Get("force_cultrue"); //获取AppSettings里force_cultrue的值
                cultureinfo = CultureInfo.GetCultureInfo(culture);
            }
            catch (Exception)
            {
                cultureinfo = CultureInfo.CurrentUICulture;
            }
            this.Install(cultureinfo);

        }

        // Install
        private void Install(CultureInfo culture)
        {
            string key = null;

            if (this.CultureList.ContainsKey(culture.Name))
            {
                key = culture.Name;
                CurrentFont = culture.Name;

            }

            if (key == null)
            {
                CultureInfo parent = culture;
                // Walks up the parent chain, for example from zh-CN to zh-Hans, stopping at the
                // invariant culture.
                while (parent.Parent.Name != string.Empty)
                {
                    parent = parent.Parent;
                    if (this.CultureList.ContainsKey(parent.Name))
                    {
                        key = parent.Name;
                        break;
                    }
                }
            }

            if (key == null)
            {
                // CultureList must contain zh-Hans, or the indexing below throws
                // KeyNotFoundException.
                key = "zh-Hans";
            }

            System.Collections.ObjectModel.Collection<ResourceDictionary> resDictionary = Application.Current.Resources.MergedDictionaries;
            // 先中文
            if (key != "zh-Hans")
            {
                // zh-Hans goes first and the chosen language after it, so the chosen language wins
                // for keys both define. When the key is zh-Hans itself, Insert(1) needs at least
                // one merged dictionary already present.
                resDictionary.Insert(0, this.CultureList["zh-Hans"]);
            }
            // 后再语言
            resDictionary.Insert(1, this.CultureList[key]);


            ResourceDictionary r1 = new ResourceDictionary();
            r1.Add("CultureName",CurrentFont);
            // Inserted before the current last entry, so the dictionary that was last stays at the
            // end.
            resDictionary.Insert(resDictionary.Count-1, r1);

            this.CurrentCultureName = key;
        }

        public static string FindString(string key)
        {
            try
            {
                // FindResource throws when the key is absent, so an unknown key comes back
                // unchanged; for example, FindString("Missing.Key") returns "Missing.Key".
                return Application.Current.FindResource(key).ToString();
            }
            catch (Exception)
            {
                return key;
            }
           
        }
        #endregion - Method -
    }
}
