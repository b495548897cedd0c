/*
 * Runs the Process7z form end to end on a fake system drive. The form is expected to unpack the 7z
 * archive in Device7z into the folder above it, copy the new Configs.xml over the old one, and
 * close by itself.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Process7z;
using Xunit;

namespace KeyboardUtility.Tests
{
    public class Process7zTests
    {
        [Fact]
        public void FormUnpacksDevice7zFolderAndCopiesConfigs()
        {
            // A temporary folder stands in for the system drive; redirecting %systemdrive% for
            // this process makes the form work under it.
            string strDrive = Path.Combine(Path.GetTempPath(), "p7z_" + Guid.NewGuid().ToString("N"));
            string strRoot = Path.Combine(strDrive, "ProgramData", "Evririo", "Evririo Magnetic keyboard");
            string strDevice7z = Path.Combine(strRoot, "Device7z");
            Directory.CreateDirectory(strDevice7z);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "device.7z"), Path.Combine(strDevice7z, "device.7z"));
            File.WriteAllText(Path.Combine(strDevice7z, "Configs.xml"), "<Configs>new</Configs>");
            File.WriteAllText(Path.Combine(strRoot, "Configs.xml"), "<Configs>old</Configs>");
            // These text files sit where the 7-Zip tools would be, and the run must still end
            // without an exception.
            File.WriteAllText(Path.Combine(strDevice7z, "7z.dll"), "not an archive");
            File.WriteAllText(Path.Combine(strDevice7z, "7z.exe"), "not an archive");
            File.WriteAllText(Path.Combine(strDevice7z, "Process7z.bat"), "not an archive");
            Environment.SetEnvironmentVariable("systemdrive", strDrive);

            Exception error = null;
            // WinForms needs an STA thread with its own message loop; the thread ends when the
            // form closes.
            Thread thread = new Thread(() =>
            {
                try { Application.Run(new FormMain_Process7z()); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The form is given 60 seconds to finish and close itself.
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "the form did not close by itself");
            Assert.Null(error);

            // device.7z holds a.txt and sub/b.txt; Trim allows a trailing newline in them.
            Assert.Equal("hello", File.ReadAllText(Path.Combine(strRoot, "a.txt")).Trim());
            Assert.Equal("world", File.ReadAllText(Path.Combine(strRoot, "sub", "b.txt")).Trim());
            Assert.Equal("<Configs>new</Configs>", File.ReadAllText(Path.Combine(strRoot, "Configs.xml")));
            Directory.Delete(strDrive, true);
        }
    }
}
