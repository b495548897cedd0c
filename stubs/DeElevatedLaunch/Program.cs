/*
 * Stand-in for DeElevatedLaunch.exe, a separate helper program of the vendor that the host starts
 * beside itself (MainWindow.StartDeElevatedLaunch) with one argument "path|args": the program to
 * relaunch without elevation and its arguments. This stand-in takes that argument and launches
 * nothing, so that the host's start goes on to device enumeration, version and update check.
 */
namespace DeElevatedLaunch
{
    static class Program
    {
        static int Main(string[] args)
        {
            string[] parts = args.Length > 0 ? args[0].Split('|') : new string[0];
            return parts.Length == 2 ? 0 : 1;
        }
    }
}
