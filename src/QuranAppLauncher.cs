/*
 * Finds an index.html next to the executable, trying the app subfolder first, and opens it as a
 * standalone window in the first installed Edge or Chrome. Each browser gets its own profile
 * folder under local application data. Without a browser, the shell's default handler opens the
 * page, and any exception ends the program silently.
 */
using System;
using System.Diagnostics;
using System.IO;

class QuranAppLauncher
{
    [STAThread]
    static void Main()
    {
        try
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string entryPath = Path.Combine(baseDirectory, "app", "index.html");

            if (!File.Exists(entryPath))
            {
                entryPath = Path.Combine(baseDirectory, "index.html");
            }

            // Neither location has the page, so nothing is launched.
            if (!File.Exists(entryPath))
            {
                return;
            }

            string entryUri = new Uri(entryPath).AbsoluteUri;
            string profileRoot = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "QuranSearchModuleAppProfile"
            );

            string[] browsers = new string[]
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Microsoft\\Edge\\Application\\msedge.exe"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Microsoft\\Edge\\Application\\msedge.exe"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Google\\Chrome\\Application\\chrome.exe"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Google\\Chrome\\Application\\chrome.exe")
            };

            // Array order sets preference: Edge under Program Files (x86), then Program Files,
            // then Chrome; at most one browser starts.
            foreach (string browser in browsers)
            {
                if (!File.Exists(browser))
                {
                    continue;
                }

                var startInfo = new ProcessStartInfo();
                startInfo.FileName = browser;
                startInfo.Arguments = string.Format(
                    "--app=\"{0}\" --window-size=1180,820 --user-data-dir=\"{1}\"",
                    entryUri,
                    profileRoot
                );
                startInfo.UseShellExecute = false;

                Process.Start(startInfo);
                return;
            }

            // Reached only when no listed browser exists.
            var fallback = new ProcessStartInfo();
            fallback.FileName = entryPath;
            fallback.UseShellExecute = true;
            Process.Start(fallback);
        }
        catch
        {
        }
    }
}
