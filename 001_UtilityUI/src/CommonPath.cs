/*
 * Resolves the per-user update-info JSON path under the common application data folder. On first
 * use it seeds that file by copying the default one from the Update folder beside the executable.
 * The resolved path is also kept in the static UpdateInfojsonPath.
 */
using System;
using System.IO;

namespace UtilityUI
{
   public class CommonPath
    {
        public static string UpdateInfo = "\\UpdateInfo.json";
        public static string Update = "Update";
        public static string UpdateInfojsonPath;

        public static String GetFilePath(String IniExePath)
        {
            string name = System.Environment.UserName;
            string commonPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string mydocument = String.Format(@"{0}\Public Game\GamingUtility\{1}\"+ CommonPath.Update, commonPath, name);
            string UpdateInfo_path = mydocument + CommonPath.UpdateInfo;
            string DefUpdateInfo = IniExePath + @"\Update\";
            string DefUpdateInfo_path = DefUpdateInfo + CommonPath.UpdateInfo;
            if (!File.Exists(UpdateInfo_path))
            {
                if (!Directory.Exists(mydocument))
                {
                    Directory.CreateDirectory(mydocument);
                }
                if (!Directory.Exists(DefUpdateInfo))
                {
                    Directory.CreateDirectory(DefUpdateInfo);
                }
                // File.Copy throws when the default file is absent; creating its directory just
                // above does not supply the file.
                File.Copy(DefUpdateInfo_path, UpdateInfo_path);
            }
            CommonPath.UpdateInfojsonPath = UpdateInfo_path;
            return UpdateInfo_path;
        }
    }
}
