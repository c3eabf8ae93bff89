/*
 * Runs the built launcher as a child dotnet process in a temporary folder, with fake programs
 * first on PATH that each write their own name and arguments to a record file, which Launch reads
 * back for the tests to compare. xUnit makes a new instance for each test, so each test gets its
 * own folder, and Dispose deletes it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class LauncherTests : IDisposable
{
    /// <summary>
    /// On Unix these backslashed paths are plain file names, so each fake is a single file in the
    /// folder.
    /// </summary>
    const string Edge = "Microsoft\\Edge\\Application\\msedge.exe";
    const string Chrome = "Google\\Chrome\\Application\\chrome.exe";

    // A folder with a space in its name, so the page's URI must be percent-encoded.
    readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + " launcher");

    // Runs the built launcher from a fresh folder that holds the given page, if any, and recording
    // fakes, and returns the name and arguments that the fake it started wrote, or null for none.
    string[] Launch(string page, params string[] fakes)
    {
        Directory.CreateDirectory(Path.Combine(folder, "app"));
        foreach (string file in new string[] { "QuranAppLauncher.dll", "QuranAppLauncher.runtimeconfig.json" })
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(folder, file));
        }

        if (page != null)
        {
            File.WriteAllText(Path.Combine(folder, page), "<html></html>");
        }

        // Printf keeps the backslashes in the fake's name, and the move makes the record whole.
        foreach (string fake in fakes)
        {
            string path = Path.Combine(folder, fake);
            File.WriteAllText(path, "#!/bin/sh\nprintf '%s\\n' \"${0##*/}\" \"$@\" > r.tmp && mv r.tmp record\n");
            File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        }

        var startInfo = new ProcessStartInfo("dotnet", "QuranAppLauncher.dll");
        startInfo.WorkingDirectory = folder;
        // Putting the folder first makes the fakes shadow any real xdg-open or browser.
        startInfo.Environment["PATH"] = folder + ":" + Environment.GetEnvironmentVariable("PATH");
        // Pointing this at the folder is why the expected profile directory lies inside it.
        startInfo.Environment["XDG_DATA_HOME"] = folder;
        Process launcher = Process.Start(startInfo);
        launcher.WaitForExit();
        Assert.Equal(0, launcher.ExitCode);

        string record = Path.Combine(folder, "record");
        // The launcher may exit before the fake writes its record, so this waits up to 50 × 100 ms
        // = 5 seconds.
        for (int i = 0; i < 50 && !File.Exists(record); i++)
        {
            Thread.Sleep(100);
        }

        return File.Exists(record) ? File.ReadAllLines(record) : null;
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    [Fact]
    public void OpensThePageInEdgeAppWindowWithPrivateProfile()
    {
        string[] expected = new string[]
        {
            Edge,
            "--app=file://" + folder.Replace(" ", "%20") + "/app/index.html",
            "--window-size=1180,820",
            "--user-data-dir=" + Path.Combine(folder, "QuranSearchModuleAppProfile")
        };
        Assert.Equal(expected, Launch("app/index.html", Edge));
    }

    [Fact]
    public void PrefersEdgeToChromeAndFallsBackToChrome()
    {
        Assert.Equal(Edge, Launch("app/index.html", Edge, Chrome)[0]);
        // The second Launch needs an empty folder, since File.Copy throws on existing files and
        // the Edge fake and old record would stay.
        Directory.Delete(folder, true);
        Assert.Equal(Chrome, Launch("app/index.html", Chrome)[0]);
    }

    [Fact]
    public void OpensIndexBesideTheProgramWithoutAppFolderPage()
    {
        Assert.Equal("--app=file://" + folder.Replace(" ", "%20") + "/index.html", Launch("index.html", Edge)[1]);
    }

    [Fact]
    public void HandsThePageToTheDefaultHandlerWithoutBrowser()
    {
        // The handler gets a plain path, so the space stays unencoded.
        string[] expected = new string[] { "xdg-open", Path.Combine(folder, "app", "index.html") };
        Assert.Equal(expected, Launch("app/index.html", "xdg-open"));
    }

    [Fact]
    public void StartsNothingWithoutPage()
    {
        Assert.Null(Launch(null, Edge, Chrome, "xdg-open"));
    }
}
