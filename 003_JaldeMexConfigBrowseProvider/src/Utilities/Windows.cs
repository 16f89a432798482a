/*
 * Starts an external program through the Windows shell in the given working directory with an
 * argument string. It neither waits for the program nor keeps the returned Process.
 */
using System.Diagnostics;

namespace JaldeMex.ConfigBrowseProvider.Utilities
{
    public static class Windows
    {
        public static void LaunchApp(string workingDirectory, string app, string arguments)
        {
            var processInfo = new ProcessStartInfo()
            {
                WorkingDirectory = workingDirectory,
                FileName = app,
                Arguments = arguments,
                UseShellExecute = true
            };

            Process.Start(processInfo);
        }
    }
}
