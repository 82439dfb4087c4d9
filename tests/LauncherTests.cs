using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Xunit;

public class LauncherTests {
    /// <summary>
    /// The Windows-style relative path "C:/Program Files/..." resolves to this folder because the
    /// working directory is "/".
    /// </summary>
    const string Install = "/C:/Program Files/VelraRix/RMLauncher";
    static readonly string Built = Path.GetDirectoryName(typeof(RMLauncher).Assembly.Location);
    static readonly string Work = Path.Combine(Path.GetTempPath(), "rmlauncher-tests");

    public LauncherTests() {
        // This makes relative "C:/..." paths in the test process resolve under /C:/, including the
        // folder created at 241. It also makes them land inside the folder that is deleted next.
        Directory.SetCurrentDirectory("/");
        foreach (string Folder in new[] { "/C:/Program Files/VelraRix", Work }) {
            if (Directory.Exists(Folder)) {
                Directory.Delete(Folder, true);
            }
        }
        Directory.CreateDirectory(Install);
        File.Copy(Path.Combine(Built, "RMLauncher.exe"), Path.Combine(Install, "RMLauncher.exe"));
    }

    /// <summary>
    /// Each key matches a field that Program assigns by reflection. UpdateZip defaults to a file
    /// URL that does not exist, so the new launcher cannot be downloaded unless a test passes a
    /// real archive.
    /// </summary>
    static string Settings(string Version, string VersionZip, string UpdateZip = "file:///missing.zip") {
        return "Version_Launcher=" + Version + "\nDownload_Launch_Version=" + VersionZip + "\nDownload_new_Launcher=" + UpdateZip
            + "\nWeb_Site=https://site/\nNews_1=https://news/1\nNews_2=https://news/2\nSocial_1=https://facebook/\nSocial_2=https://discord/\nSocial_3=https://youtube/\n";
    }

    /// <summary>
    /// Closing the input ends Program's read loop, so the process exits. Run then requires exit
    /// code 0 and returns everything the process printed.
    /// </summary>
    static string Run(string Settings, string Buttons = "") {
        File.WriteAllText(Path.Combine(Install, "launcher.settings"), Settings);
        var Info = new ProcessStartInfo("mono", "\"C:/Program Files/VelraRix/RMLauncher/RMLauncher.exe\"") {
            WorkingDirectory = "/", UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
        };
        using (Process Launcher = Process.Start(Info)) {
            Launcher.StandardInput.Write(Buttons);
            Launcher.StandardInput.Close();
            string Output = Launcher.StandardOutput.ReadToEnd();
            Launcher.WaitForExit();
            Assert.Equal(0, Launcher.ExitCode);
            return Output;
        }
    }

    /// <summary>
    /// Files alternates relative path and content. For example, ("a/b.txt", "x") writes a/b.txt
    /// containing x in a fresh random folder and zips that folder to Target. An odd count makes
    /// Files[i + 1] go out of range.
    /// </summary>
    static string Zip(string Target, params string[] Files) {
        string Folder = Path.Combine(Work, Path.GetRandomFileName());
        for (int i = 0; i < Files.Length; i += 2) {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, Files[i])));
            File.WriteAllText(Path.Combine(Folder, Files[i]), Files[i + 1]);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Target));
        ZipFile.CreateFromDirectory(Folder, Target);
        return "file://" + Target;
    }

    static string VersionZip(string Versions) {
        // The version list sits at VelraRix-main/LauncherVersion.txt inside the archive.
        return Zip(Path.Combine(Work, Path.GetRandomFileName()), "VelraRix-main/LauncherVersion.txt", Versions);
    }

    [Fact]
    public void FirstStartSavesTheSceneVersionAndLaterStartsLoadIt() {
        // The first run saves version 1.0. The second run's settings say 3.0, yet the screen still
        // shows 1.0, so the saved version takes precedence over the settings file.
        Run(Settings("1.0", "http://127.0.0.1:9/"));
        Assert.Equal("1.0", SaveSystem.LoadPlayer().Version_Launcher);
        Assert.Equal("Version 1.0 | Current Version | Games False | New version False\n", Run(Settings("3.0", "http://127.0.0.1:9/")));
    }

    [Fact]
    public void SavesAPlayerWithNoVersion() {
        // This creates the save folder directly, since this test starts no launcher process.
        Directory.CreateDirectory("C:/Program Files/VelraRix/rzz");
        SaveSystem.SavePlayer(new Player { New_Launcher = true });
        PlayerData Data = SaveSystem.LoadPlayer();
        Assert.Null(Data.Version_Launcher);
        Assert.True(Data.New_Launcher);
    }

    [Fact]
    public void VersionCheckShowsGamesOrNewVersion() {
        // A list that contains the current 1.0 shows the games button. The next two asserts check
        // that the downloaded zip and the extracted text file are removed.
        Assert.Contains("Version 1.0 | Current Version | Games True | New version False", Run(Settings("1.0", VersionZip("0.9\n1.0\n"))));
        Assert.False(File.Exists(Path.Combine(Install, "LauncherVersion.zip")));
        Assert.False(File.Exists(Path.Combine(Install, "VelraRix-main/LauncherVersion.txt")));
        // A list holding only 2.0 hides the games button and shows the new version message.
        Assert.Contains("Games False | New version True", Run(Settings("1.0", VersionZip("2.0"))));
    }

    [Fact]
    public void ButtonsOpenTheirLinks() {
        string Output = Run(Settings("1.0", "file:///missing.zip"), "WebSite\nNews1\nNews2\nFacebook\nDiscord\nYoutube\n");
        foreach (string Url in new[] { "https://site/", "https://news/1", "https://news/2", "https://facebook/", "https://discord/", "https://youtube/" }) {
            Assert.Contains("\n" + Url + "\n", Output);
        }
    }

    [Fact]
    public void DownloadNewVersionInstallsItAndCleansUp() {
        // The update archive's top folder is VelraRix-Test. It holds nested zips for
        // UnityPlayer.dll and the assets file, plus the executable and a settings file.
        string Update = Path.Combine(Work, "update/VelraRix-Test"), Newer = VersionZip("2.0");
        Zip(Path.Combine(Update, "UnityDll.zip"), "UnityPlayer.dll", "dll");
        Zip(Path.Combine(Update, "RMLauncher_Data/sharedassets0.assets.resS.zip"), "sharedassets0.assets.resS", "assets");
        File.Copy(Path.Combine(Built, "RMLauncher.exe"), Path.Combine(Update, "RMLauncher.exe"));
        File.WriteAllText(Path.Combine(Update, "launcher.settings"), Settings("1.0", Newer));
        ZipFile.CreateFromDirectory(Path.Combine(Work, "update"), Path.Combine(Work, "Launcher.zip"));
        string Screen = "Version 1.0 | Current Version | Games False | New version True\n";
        // With the missing update URL, the screen prints unchanged twice: once after Start and
        // once after the button. New_Launcher is saved as false and no temp zip remains.
        Assert.Equal(Screen + Screen, Run(Settings("1.0", Newer), "DownloadNewVersion\n"));
        Assert.False(SaveSystem.LoadPlayer().New_Launcher);
        Assert.False(File.Exists("/C:/Program Files/VelraRix/temp/Launcher.zip"));
        // With the real archive, the screen after the button shows 2.0 with games. The nested zips
        // end up extracted into the install folder, and the temp files are removed.
        string Output = Run(Settings("1.0", Newer, "file://" + Path.Combine(Work, "Launcher.zip")), "DownloadNewVersion\n");
        Assert.Equal(Screen + "Version 2.0 | Current Version | Games True | New version False\n", Output);
        Assert.Equal("assets", File.ReadAllText(Path.Combine(Install, "RMLauncher_Data/sharedassets0.assets.resS")));
        Assert.Equal("dll", File.ReadAllText(Path.Combine(Install, "UnityPlayer.dll")));
        PlayerData Data = SaveSystem.LoadPlayer();
        Assert.Equal("2.0", Data.Version_Launcher);
        Assert.False(Data.New_Launcher);
        Assert.False(File.Exists("/C:/Program Files/VelraRix/temp/Launcher.zip"));
        Assert.False(Directory.Exists("/C:/Program Files/VelraRix/temp/VelraRix-Test"));
    }
}
