/*
 * 文件与目录的常用操作。路径按 Windows 的写法以反斜杠拼接。
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UNI.AppCommon5
{
    public static class File_Common
    {
        /// <summary>
        /// 程序启动目录（末尾不带分隔符）
        /// </summary>
        public static string Get_StartPathDirectory()
        {
            // Trimming both separator kinds gives a result such as "C:\App", so callers can append
            // "\name".
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }

        /// <summary>
        /// 目录不存在时创建
        /// </summary>
        public static void Create_Directory(string strDir)
        {
            // CreateDirectory also builds any missing parent folders along the path.
            if (!Directory.Exists(strDir))
            {
                Directory.CreateDirectory(strDir);
            }
        }

        /// <summary>
        /// 文件不存在时创建空文件
        /// </summary>
        public static void Create_File(string strPath)
        {
            if (!File.Exists(strPath))
            {
                // File.Create returns an open stream. Closing it at once releases the handle, so
                // the new empty file can be opened right afterwards.
                File.Create(strPath).Close();
            }
        }

        /// <summary>
        /// 文件路径所在的目录
        /// </summary>
        public static string Get_StrFolder(string strPath)
        {
            // Cuts at the last slash of either kind. For example "C:\a\b.txt" gives "C:\a", and a
            // bare "b.txt" gives an empty string.
            int iIndex = strPath.LastIndexOfAny(new char[] { '\\', '/' });
            return iIndex < 0 ? string.Empty : strPath.Substring(0, iIndex);
        }

        /// <summary>
        /// 目录下的所有文件，以“目录\文件名”的完整路径返回
        /// </summary>
        public static List<string> Get_FullFiles(string strDir)
        {
            List<string> lstFiles = new List<string>();
            // Lists only the top level of strDir. Each path is rebuilt from strDir, so "C:\d\" and
            // "x.txt" give "C:\d\x.txt".
            foreach (string strFile in Directory.GetFiles(strDir))
            {
                lstFiles.Add(strDir.TrimEnd('\\', '/') + @"\" + Path.GetFileName(strFile));
            }
            return lstFiles;
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        public static void Copy_File(string strSource, string strDest, bool bOverwrite)
        {
            // File.Copy throws when strDest exists and bOverwrite is false.
            File.Copy(strSource, strDest, bOverwrite);
        }
    }
}
