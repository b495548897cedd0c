/*
 * Unpacks the archives in the Device7z folder under the keyboard application's ProgramData folder,
 * as soon as the form loads. The Load handler calls Init and then ProcessDevice7z, which lists the
 * folder, handles the three tool files and Configs.xml by path, and extracts every other file
 * entry by entry. Any exception is shown in a message box, and the form closes itself only after
 * the loop finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Process7z
{
    public partial class FormMain_Process7z : Form, UNI.AppCommon5.IFA_WinForm_Common
    {
        /// <summary>
        /// Has no drive letter; ProcessDevice7z prefixes the system drive, so "C:" gives
        /// C:\ProgramData\... as the extraction target.
        /// </summary>
        const string c_strProgramDataInfinityPath = @"\ProgramData\Evririo\Evririo Magnetic keyboard";

        public FormMain_Process7z()
        {
            InitializeComponent();
        }

        private void FormMain_Process7z_Load(object sender, EventArgs e)
        {
            try
            {
                // An exception here skips the extraction, and also the Close at its end, so the
                // form stays open after the message box.
                Init();

                ProcessDevice7z();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        private void FormMain_Process7z_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                Exit();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }


        public void Init()
        {

        }
        public void Exit()
        {

        }
        public bool Check_DataProcess()
        {

            return false;

        }

        private void ProcessDevice7z()
        {
            string strStartPath;
            string strSystemDriveName;

            // Holds a drive name such as "C:" with no trailing backslash, which is why every path
            // built below starts with a backslash.
            strSystemDriveName = Environment.GetEnvironmentVariable(@"systemdrive");
            strStartPath = UNI.AppCommon5.File_Common.Get_StartPathDirectory();

            // Set before the first SevenZipExtractor is created, because the extractor loads the
            // native library from this path.
            SevenZip.SevenZipBase.SetLibraryPath(@"7z64.dll");

            List<string> listfilename = UNI.AppCommon5.File_Common.Get_FullFiles(strSystemDriveName + c_strProgramDataInfinityPath + @"\Device7z");

            foreach (string strFullPath in listfilename)
            {
                // Each check is an exact, case-sensitive match against the full listed path.
                if (strFullPath == strSystemDriveName + c_strProgramDataInfinityPath + @"\Device7z" + @"\7z.dll")
                {
                    continue;
                }
                else if (strFullPath == strSystemDriveName + c_strProgramDataInfinityPath + @"\Device7z" + @"\7z.exe")
                {
                    continue;
                }
                else if (strFullPath == strSystemDriveName + c_strProgramDataInfinityPath + @"\Device7z" + @"\Process7z.bat")
                {
                    continue;
                }
                else if (strFullPath == strSystemDriveName + c_strProgramDataInfinityPath + @"\Device7z" + @"\Configs.xml")
                {
                    // Overwrites any existing Configs.xml one level up; this file is never opened
                    // as an archive.
                    UNI.AppCommon5.File_Common.Copy_File(strSystemDriveName + c_strProgramDataInfinityPath + @"\Device7z" + @"\Configs.xml",
                        strSystemDriveName + c_strProgramDataInfinityPath + @"\Configs.xml", true);
                    continue;
                }

                using (SevenZip.SevenZipExtractor w_n7zExtractor = new SevenZip.SevenZipExtractor(strFullPath))
                {
                    // Each call extracts one entry, found by its archive index, into the same
                    // target folder that all archives share.
                    for (int i = 0; i < w_n7zExtractor.ArchiveFileData.Count; i++)
                    {
                        w_n7zExtractor.ExtractFiles(strSystemDriveName + c_strProgramDataInfinityPath, w_n7zExtractor.ArchiveFileData[i].Index);
                    }
                }
            }

            // Closing raises FormClosed, which then runs Exit.
            this.Close();
        }
    }
}
