/*
 * INI 文件的键值读写（[section] 下的 key=value 行）。
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UNI.AppCommon5
{
    public static class INI_Common
    {
        /// <summary>
        /// 写入键值；节或键不存在时添加
        /// </summary>
        public static void Write_Item(string strSection, string strKey, string strValue, string strPath)
        {
            // The whole file is read and rewritten on every call. A missing file starts as an
            // empty list and is created by WriteAllLines.
            List<string> lstLines = File.Exists(strPath) ? File.ReadAllLines(strPath).ToList() : new List<string>();
            int iSection = lstLines.FindIndex(s => s.Trim() == "[" + strSection + "]");
            if (iSection < 0)
            {
                // A missing section is appended at the end of the file, with the key as its only
                // line.
                lstLines.Add("[" + strSection + "]");
                lstLines.Add(strKey + "=" + strValue);
            }
            else
            {
                // The section ends at the next line starting with "[", or at the end of the file.
                // For lines "[A]", "x=1", "[B]", writing key y under A gives iEnd 2, so "y=2" is
                // inserted just before "[B]".
                int iEnd = lstLines.FindIndex(iSection + 1, s => s.Trim().StartsWith("["));
                if (iEnd < 0) iEnd = lstLines.Count;
                // Searches only the lines inside the section, matching the text before the first
                // '=' after trimming. An existing key is replaced in place, otherwise the new key
                // is added as the section's last line.
                int iKey = lstLines.FindIndex(iSection + 1, iEnd - iSection - 1, s => s.Split('=')[0].Trim() == strKey);
                if (iKey < 0)
                    lstLines.Insert(iEnd, strKey + "=" + strValue);
                else
                    lstLines[iKey] = strKey + "=" + strValue;
            }
            File.WriteAllLines(strPath, lstLines);
        }

        /// <summary>
        /// 读取键值；文件、节或键不存在时返回缺省值
        /// </summary>
        public static string Read_KeyValue(string strSection, string strKey, string strDefault, string strPath)
        {
            if (!File.Exists(strPath))
            {
                return strDefault;
            }
            bool bInSection = false;
            foreach (string strLine in File.ReadAllLines(strPath))
            {
                string strTrim = strLine.Trim();
                if (strTrim.StartsWith("["))
                {
                    // Each header line switches the state. Only keys after the exact
                    // "[strSection]" header and before the next header can match, and lines before
                    // any header never do.
                    bInSection = strTrim == "[" + strSection + "]";
                }
                else if (bInSection && strTrim.Contains("=") && strTrim.Split('=')[0].Trim() == strKey)
                {
                    // Returns the first match, taking everything after the first '=' and trimming
                    // it. For example "url = a=b" gives "a=b".
                    return strTrim.Substring(strTrim.IndexOf('=') + 1).Trim();
                }
            }
            return strDefault;
        }
    }
}
