/*
 * Resolves the per-user update settings file under the machine-wide application data folder and
 * seeds it once from a copy shipped beside the program. It also remembers the resolved path for
 * later callers.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace UtilityUI.Class
{
    public class CommonPath
    {
        public static string UpdateInfo = "\\UpdateInfo.json";
        public static string GalreLinCentralUpdate = "GalreLinCentralUpdate";
        public static string ErrorFile = "ErrorFileLog.txt";
        public static string UpdateInfojsonPath;

        public static string GetFilePath(string IniExePath)
        {
     
            string UserName = System.Environment.UserName;
            string appDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            //多用戶使用common
            string dirPath = string.Format(@"{0}\Evritra\GalreLin Central\{1}\" + CommonPath.GalreLinCentralUpdate, appDataPath, UserName);
            string filepath = dirPath + UpdateInfo;
            string iniFilePath = IniExePath + @"\GalreLinCentralUpdate" + UpdateInfo;
            if (!File.Exists(filepath))
            {
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                File.Copy(iniFilePath, filepath);
            }
            // Set as a side effect of every successful call, so it stays null until GetFilePath
            // has run once.
            UpdateInfojsonPath = filepath;
            return filepath;
          
        }
        /// <summary>
        /// Appends the message to the log file in the per-user folder one level above the settings
        /// folder. Any exception is swallowed, so callers never see a failure.
        /// </summary>
        public static void WriteLog(String logMessage)
        {
            try { 
                string UserName = System.Environment.UserName;
                string appDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string dirPath = string.Format(@"{0}\Evritra\GalreLin Central\{1}\", appDataPath, UserName);
                string logFilePath = dirPath + ErrorFile;
                Directory.CreateDirectory(dirPath);
                File.AppendAllText(logFilePath, DateTime.Now.ToString() + " " + logMessage + Environment.NewLine);
            }
            catch (Exception) {
            }
           
        }
    }

}
