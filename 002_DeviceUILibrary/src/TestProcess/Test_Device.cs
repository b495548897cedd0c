/*
 * Holds the path of the test dongle INI file, built once on first use from the systemdrive
 * environment variable and a fixed ProgramData subfolder.
 */
using System;

namespace DeviceUILibrary.TestProcess
{
    public class Test_Device
    {
        private const string c_strProgramDataInfinityPath = @"\ProgramData\Evritra\Legion Infinity";

        static public string gs_strIniPath = Environment.GetEnvironmentVariable("systemdrive") + c_strProgramDataInfinityPath + @"\INI\TestDongle.ini";
    }
}
