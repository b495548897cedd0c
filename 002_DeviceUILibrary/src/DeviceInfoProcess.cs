/*
 * Turns a connected device's hardware ID into one string of semicolon-separated key=value pairs by
 * looking the device up in an XML catalogue. GetDeviceConfigInfo first copies the catalogue to a
 * per-user temp file. It then rewrites characters that would break parsing or element names, and
 * derives an element name from the ID, which it keeps in the static XmlConfigInfo.ProductNode.
 * Finally it reads that element's children into the result. Because ProductNode is static, the
 * last lookup's node name stays visible to any other code. Any exception along the way shows a
 * message box, is logged, and yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows;
using UNI.AppCommon5;
using UtilityUI.Common;

namespace DeviceUILibrary
{
    /// <summary>
    /// XmlConfigInfo 静态类（xml的各節點信息初始化）
    /// </summary>
    public static class XmlConfigInfo
    {
        /// <summary>
        /// Child element names used under a product node in the catalogue.
        /// </summary>
        public const string name = "name";
        public const string id = "id";
        public const string sw = "sw";
        public const string ui = "ui";
        public const string daemon = "daemon";
        public const string path = "path";
        /// <summary>
        /// Element name of the product most recently looked up, for example vid_1234-pid_5678.
        /// GetDeviceConfigInfo writes it before parsing, and being static it is shared by every
        /// caller.
        /// </summary>
        public static string ProductNode { get; set; }
    } //end XmlConfigInfo Class

    /// <summary>
    /// DeviceInfoProcess Class
    /// </summary>
    public static class DeviceInfoProcess
    {
        /// <summary>
        /// 根据接入设备的问询后返回的PID和VID解析.xml，获取Device数据信息
        /// </summary>
        /// <param name="strFirstInfo">连接设备询问后返回的PID和VID</param>
        /// <param name="strStartPath">启动路径</param>
        /// <param name="strConfigFile">DeviceConfigInfo.xml文件</param>
        /// <param name="iDeviceFlag_dwData">连接的设备状态标识符</param>
        /// <param name="lstDeviceID_Key">和SP协议通讯缓存的HID路径List</param>
        /// <returns></returns>
        public static string GetDeviceConfigInfo(string strFirstInfo, string strStartPath, string strConfigFile, int iDeviceFlag_dwData, List<string> lstDeviceID_Key)
        {
            string strDeviceInfo_Result = string.Empty;
            // The catalogue is read from the ProgramData mirror of the start folder, so C:\Program
            // Files\App becomes C:\ProgramData\App. A path without that exact segment passes
            // through unchanged.
            strStartPath = strStartPath.Replace("\\Program Files\\", "\\ProgramData\\");
            string strConfigPath = strStartPath + "\\" + strConfigFile;
            
            string strUserName = Environment.UserName;
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Per-user scratch copy under the common application data folder. Its name comes from
            // the part of the file name before the first dot, so DeviceConfigInfo.xml becomes
            // DeviceConfigInfo_temp.xml.
            string strConfigPathTemp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Public Game\\GamingUtility\\" + strUserName + @"\Temp\DeviceUI\" + strConfigFile.Split('.')[0] + "_temp.xml";
            string strTemp = string.Empty;
            try
            {
                // The result is built by appending pairs in a fixed order, starting with the raw
                // hardware ID.
                strTemp = "DEVICE_ID=" + strFirstInfo + "; ";
                strDeviceInfo_Result += strTemp;

                //20200212 add
                //Test switch forces the device to be treated as arrived
                if (Config_Common.Get_KeyValue("TestSwitchFlag") == "True")
                {
                    iDeviceFlag_dwData = 1;
                }

                if (iDeviceFlag_dwData == 0)
                {
                    strTemp = "DEVICE_ARRIVAL=0; ";
                }
                else if (iDeviceFlag_dwData == 1)
                    strTemp = "DEVICE_ARRIVAL=1; ";

                strDeviceInfo_Result += strTemp;

                //截取所有字段，拼接结果并返回
                string strTempPath = File_Common.Get_StrFolder(strConfigPathTemp);
                File_Common.Create_Directory(strTempPath);
                // The temp folder must exist before the copy. Overwrite is true, so each call
                // starts from a fresh copy and the source catalogue is never modified.
                File.Copy(strConfigPath, strConfigPathTemp, true);
                if (File.Exists(strConfigPathTemp))
                {
                    string strData = string.Empty;
                    string strDataAnd = string.Empty;
                    FileStream fileStream = new FileStream(strConfigPathTemp, FileMode.OpenOrCreate);
                    StreamReader stream = new StreamReader(fileStream, System.Text.Encoding.UTF8);
                    // Every &amp; entity and every bare & become '-'. An id stored as
                    // vid_1234&amp;pid_5678 therefore reads as vid_1234-pid_5678, and the id check
                    // below turns '-' back into '&'. A bare & would otherwise make
                    // XmlDocument.Load fail.
                    strDataAnd = stream.ReadToEnd().Replace("&amp;", "-");
                    strDataAnd = strDataAnd.Replace("&", "-");

                    //20210316 add, strDataAnd--> 2_4G
                    strDataAnd = strDataAnd.Replace("2_4G", "A2_4G");

                    stream.Close();
                    fileStream.Close();
                    // The reader is closed first because it holds the same file open; the
                    // rewritten text then replaces the temp copy before it is parsed.
                    StreamWriter sw = new StreamWriter(strConfigPathTemp, false);
                    sw.Write(strDataAnd);
                    sw.Close();
                }
                else
                {
                    // Reached only if the copy is missing after File.Copy returned.
                    return string.Empty;
                }

                // An ID that lacks '#' or '}' makes the [1] indexing below throw. That includes an
                // empty ID, which lands in the catch and returns empty.
                if (strFirstInfo != string.Empty)
                {
                    // Takes the part between the first and second '#'. For
                    // \\?\hid#vid_1234&pid_5678#... this is vid_1234&pid_5678, which splits on '&'
                    // into vid_1234 and pid_5678.
                    strTemp = strFirstInfo.Split(new char[] { '#' })[1];
                }

                //20210107 add, In order to differentiate the function, add device path to increase intraclass grouping
                if (strFirstInfo.Split(new char[] { '}' })[1].Contains("&device_"))
                {
                    // Takes the text after the first '}', such as &device_01 when the ID ends in
                    // {guid}&device_01. Splitting that on '&' leaves an empty first item, so index
                    // 1 is device_01. ProductNode becomes vid_1234-pid_5678-device_01 here and
                    // vid_1234-pid_5678 in the else branch.
                    string strTempList1 = strFirstInfo.Split(new char[] { '}' })[1];

                    //20210202 modify
                    XmlConfigInfo.ProductNode = strTemp.Split(new char[] { '&' })[0] + "-" + strTemp.Split(new char[] { '&' })[1] + "-" + strTempList1.Split(new char[] { '&' })[1];
                }
                else
                {
                    //20210202 modify
                    XmlConfigInfo.ProductNode = strTemp.Split(new char[] { '&' })[0] + "-" + strTemp.Split(new char[] { '&' })[1];
                }

                //读取XML然后取出对应节点
                XmlDocument doc = new XmlDocument();
                // Parses the rewritten temp copy, not the original catalogue.
                doc.Load(strConfigPathTemp);
                XmlNode root = doc.DocumentElement;
                // The id text, with '-' turned back into '&', must equal the '#'-delimited part of
                // the ID exactly and case-sensitively, or empty is returned. A missing product
                // node makes SelectSingleNode return null, and this line then throws into the
                // catch.
                if (!(root.SelectSingleNode(XmlConfigInfo.ProductNode + "/id").InnerText.Replace("-","&") == (strFirstInfo.Split(new char[] { '#' })[1])))
                    return string.Empty;

                // name, sw/path, sw/ui, sw/icon and sw/daemon are required; a missing one gives a
                // null node and an exception handled by the catch. Only sw/connect is optional.
                string strName = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/name").InnerText;
                                
                // Falls back to the name of Enum_ConnectModel.Direct, the text Direct, when
                // sw/connect is absent.
                string strConnect = string.Empty;
                //20210128 add
                if (root.SelectSingleNode(XmlConfigInfo.ProductNode + "/sw/connect") != null)
                    strConnect = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/sw/connect").InnerText;
                else
                    strConnect = Enum_ConnectModel.Direct.ToString();

                string strPath = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/sw/path").InnerText;
                string strUI = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/sw/ui").InnerText;
                string strIcon = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/sw/icon").InnerText;
                string strDaemon = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/sw/daemon").InnerText;

                strTemp = "DEVICE_NAME=" + strName.Trim() + "; ";
                strDeviceInfo_Result += strTemp;

                strTemp = "DEVICE_CONNECT=" + strConnect.Trim() + "; ";
                strDeviceInfo_Result += strTemp;

                // Joins the ProgramData start path with the catalogue path after trimming it and
                // stripping leading dots, so C:\ProgramData\App with .\Mouse gives
                // C:\ProgramData\App\Mouse. The key is spelled exactly as
                // JsonHelper.JObjectToDeviceCLS reads it.
                strTemp = "DEVICE_WORKSAPCE_PATH=" + strStartPath + strPath.Trim().TrimStart('.') + "; ";
                strDeviceInfo_Result += strTemp;

                strTemp = "DEVICE_UI=" + strUI.Trim() + "; ";
                strDeviceInfo_Result += strTemp;

                strTemp = "DEVICE_ICON=" + strIcon.Trim() + "; ";
                strDeviceInfo_Result += strTemp;

                strTemp = "DEVICE_DAEMON=" + strDaemon.Trim() + "; ";
                strDeviceInfo_Result += strTemp;

                //20210128 add
                string strFWversion = string.Empty;
                string strUSBexe = string.Empty;
                string strOTAexe = string.Empty;
                string strBLEexe = string.Empty;
                // The fw block is optional. When it is absent, the four keys FWversion, USBexe,
                // OTAexe and BLEexe are still written with empty values, so the result always
                // carries them.
                if (root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw") != null)
                {
                    if (root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/version") != null)
                    {
                        strFWversion = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/version").InnerText;
                        strTemp = "FWversion=" + strFWversion.Trim() + "; ";
                        strDeviceInfo_Result += strTemp;
                    }
                    else
                    {
                        strTemp = "FWversion=" + strFWversion.Trim() + "; ";
                        strDeviceInfo_Result += strTemp;
                    }

                    if (root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/usbexe") != null)
                    {
                        strUSBexe = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/usbexe").InnerText;
                        strTemp = "USBexe=" + strUSBexe.Trim() + "; ";
                        strDeviceInfo_Result += strTemp;
                    }
                    else
                    {
                        strTemp = "USBexe=" + strUSBexe.Trim() + "; ";
                        strDeviceInfo_Result += strTemp;
                    }

                    if (root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/otaexe") != null)
                    {
                        strOTAexe = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/otaexe").InnerText;
                        strTemp = "OTAexe=" + strOTAexe.Trim() + "; ";
                        strDeviceInfo_Result += strTemp;
                    }
                    else
                    {
                        strTemp = "OTAexe=" + strOTAexe.Trim() + "; ";
                        strDeviceInfo_Result += strTemp;
                    }

                    if (root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/bleexe") != null)
                    {
                        strBLEexe = root.SelectSingleNode(XmlConfigInfo.ProductNode + "/fw/bleexe").InnerText;
                        strTemp = "BLEexe=" + strBLEexe.Trim() + "; ";
                        strDeviceInfo_Result += strTemp;
                    }
                    else
                    {
                        strTemp = "BLEexe=" + strBLEexe.Trim() + "; ";
                        strDeviceInfo_Result += strTemp;
                    }
                }
                else
                {
                    strTemp = "FWversion=" + strFWversion.Trim() + "; ";
                    strDeviceInfo_Result += strTemp;
                    strTemp = "USBexe=" + strUSBexe.Trim() + "; ";
                    strDeviceInfo_Result += strTemp;
                    strTemp = "OTAexe=" + strOTAexe.Trim() + "; ";
                    strDeviceInfo_Result += strTemp;
                    strTemp = "BLEexe=" + strBLEexe.Trim() + "; ";
                    strDeviceInfo_Result += strTemp;
                }

                // Always the last pair and, unlike the others, has no trailing "; ". A full result
                // reads DEVICE_ID=...; DEVICE_ARRIVAL=1; DEVICE_NAME=...; ... BLEexe=...;
                // DEVICE_ENABLE=1.
                strDeviceInfo_Result += "DEVICE_ENABLE=1";

                if(Config_Common.Get_KeyValue("TestDeviceUIFlag") == "True")
                {
                    // Writes a diagnostic copy of the result beside the temp catalogue when
                    // TestDeviceUIFlag is on.
                    UtilityUI.LogManager.Log_Test_FullPath(strTempPath + "\\DeviceTest", "DeviceConfigInfo => \n" + strDeviceInfo_Result + "\n");
                }
                return strDeviceInfo_Result;
            }
            catch(Exception ex)
            {
                // Any exception, including null nodes and malformed IDs, shows a modal box with
                // the full exception text. Only the message is logged, and execution falls through
                // to return empty.
                MessageBox.Show(ex.ToString());
                UtilityUI.LogManager.LogOut(ex.Message);
            }
            return string.Empty;
        }
    } //end DeviceInfoProcess Class 
} //end DeviceUILibrary Namespace
