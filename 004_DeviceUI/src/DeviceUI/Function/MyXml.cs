/*
 * Reads firmware version numbers from a per-user temporary copy of a configuration XML into static
 * fields that other code reads after calling ReadXml. The temp path is built from the common
 * application data folder and the current user name, and its file name is taken from a config path
 * under the startup directory. Values are read only when the product's fw/version node exists.
 * Exceptions are caught silently, so fields not yet assigned keep their previous values, or 0 if
 * never set.
 */
using DeviceUI.Function;
using DeviceUILibrary;
using System;
using System.IO;
using System.Xml;
using UNI.AppCommon5;

namespace DeviceUI.Function
{
    public class MyXml
    {
        public static int int_support_ver;
        public static int int_version;
        public static int int_elapsed_time;

        public static void ReadXml()
        {
            try
            {
                string username = Environment.UserName;
                string productName = XmlConfigInfo.ProductNode;
                // Only the file name of this path is used: "Configs" becomes "Configs_temp.xml" in
                // the temp path below.
                string configPath = $@"{File_Common.Get_StartPathDirectory().Replace(@"\Program Files\", @"\ProgramData\")}\Configs.xml";
                string newConfigPath = $@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\Public Game\GamingUtility\{username}\Temp\DeviceUI\{Path.GetFileNameWithoutExtension(configPath)}_temp.xml";

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(newConfigPath);
                XmlNode xmlNode = xmlDoc.DocumentElement;
                // Only the version node is checked. A missing support_ver or elapsed_time node
                // throws on InnerText, and the catch below absorbs it.
                if (xmlNode.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/version") != null)
                {
                    string temp_support_ver = xmlNode.SelectSingleNode(productName + "/fw/support_ver").InnerText;
                    string temp_version = xmlNode.SelectSingleNode(productName + "/fw/version").InnerText;
                    // elapsed_time is parsed as decimal, so "30" gives 30. The next two values are
                    // parsed as hexadecimal, so "1A" gives 26. Values outside the Int16 range
                    // throw.
                    int_elapsed_time = Convert.ToInt16(xmlNode.SelectSingleNode(productName + "/fw/elapsed_time").InnerText);
                    int_support_ver = Convert.ToInt16(temp_support_ver, 16);
                    int_version = Convert.ToInt16(temp_version, 16);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
