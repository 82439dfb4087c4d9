/*
 * Runs a self-updating launcher. AfterStart either installs a pending update or removes leftover
 * temporary files. To install, it copies the extracted build from the temp folder into the install
 * folder, starts the new executable elevated, clears the flag and quits. It then downloads a
 * version archive and compares the last line of its text file with the saved version. A mismatch
 * shows the new-version message, and a match enables the games button. DownloadNewVersion fetches
 * and extracts the full update into temp, saves the pending flag, starts the extracted executable
 * and quits.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine;

public class RMLauncher : MonoBehaviour {
    [Header("Extra")]
    public GameObject Target;

    private Player _player;
    public GameObject Button_Games;

    [Header("Launcher")]
    public string Download_Launch_Version;
    public Text Launcher_Version;
    /// <summary>
    /// Holds the last line read from the version file. DownloadNewLauncherVersion saves it as the
    /// new version, so ReadTextFile must have run first.
    /// </summary>
    string inp_ln;
    public string Download_new_Launcher;
    public Slider Patcher;
    UnityWebRequest New_Download;
    public Text Kb;
    string Files_Name;
    string Dest_File;
    string Directories_Name;
    public GameObject New_Versione_Mex;
    
    [Header("Extra Link")]
    public string Web_Site;
    public string News_1;
    public string News_2;
    public string Social_1;
    public string Social_2;
    public string Social_3;

    void Start() {
        Kb.text = "Current Version";
        Screen.SetResolution(1920, 1080, false);
        // AfterStart reads _player, so this lookup must happen before Player calls AfterStart.
        _player = Target.GetComponent<Player>();
    }

    public void AfterStart() {
        Launcher_Version.text = _player.Version_Launcher;
        if (_player.New_Launcher) {
            // Deleting the install folder first means files that are not in the new build are not
            // left behind.
            Directory.Delete("C:/Program Files/VelraRix/RMLauncher", true);
            Directory.CreateDirectory("C:/Program Files/VelraRix/RMLauncher");
            var FilesArray = Directory.GetFiles("C:/Program Files/VelraRix/temp/VelraRix-Test");
            // The slider counts copied files. With 12 top-level files, maxValue is 12, and the
            // value steps from 1 to 12 as shown in Kb.
            Patcher.maxValue = FilesArray.Length;
            foreach (string i in FilesArray) {
                Files_Name = Path.GetFileName(i);
                Dest_File = Path.Combine("C:/Program Files/VelraRix/RMLauncher", Files_Name);
                File.Copy(i, Dest_File, true);
                Patcher.value = Patcher.value + 1;
                Kb.text = "Patch Extraction : " + Patcher.value;
            }
            // The slider is reset because the second pass reuses it to count directories.
            Patcher.value = 0;
            var DirectoryArray = Directory.GetDirectories("C:/Program Files/VelraRix/temp/VelraRix-Test", "*", SearchOption.AllDirectories);
            Patcher.maxValue = DirectoryArray.Length;
            foreach (string i in DirectoryArray) {
                // Builds the target path by swapping the temp segment for the install folder. For
                // example, a source ending in temp/VelraRix-Test/RMLauncher_Data maps to
                // RMLauncher/RMLauncher_Data.
                Directories_Name = i.Replace("temp/VelraRix-Test", "RMLauncher");
                Directory.CreateDirectory(Directories_Name);
                // Only files directly inside each directory are copied here, because the
                // AllDirectories search already visits every nested directory.
                foreach (string j in Directory.GetFiles(i)) {
                    File.Copy(j, Path.Combine(Directories_Name, Path.GetFileName(j)), true);
                }
                Patcher.value = Patcher.value + 1;
                Kb.text = "Patch Extraction : " + Patcher.value;
            }
            Kb.text = "Current Version";
            // Setting Verb "runas" with UseShellExecute asks Windows to start the executable with
            // elevated rights.
            ProcessStartInfo StartInfo = new ProcessStartInfo {
                UseShellExecute = true,
                FileName = "C:/Program Files/VelraRix/RMLauncher/RMLauncher.exe",
                Verb = "runas"
            };
            var RMLauncher = new Process { StartInfo = StartInfo };
            RMLauncher.Start();
            // The flag is cleared and saved so the next start does not repeat the install.
            _player.New_Launcher = false;
            _player.SavePlayer();
            Application.Quit();
        }
        else {
            // With no update pending, the archive and extracted folder left by an earlier download
            // are removed.
            if (Directory.Exists("C:/Program Files/VelraRix/temp/VelraRix-Test")) {
                File.Delete("C:/Program Files/VelraRix/temp/Launcher.zip");
                Directory.Delete("C:/Program Files/VelraRix/temp/VelraRix-Test", true);
            }
        }
        StartCoroutine(DownloadLauncherVersion());
    }

    IEnumerator DownloadLauncherVersion() {
        UnityWebRequest www = new UnityWebRequest(Download_Launch_Version, "GET");
        // The response is written straight to a file rather than kept in memory.
        www.downloadHandler = new DownloadHandlerFile("C:/Program Files/VelraRix/RMLauncher/LauncherVersion.zip");
        yield return www.SendWebRequest();
        if (www.result == UnityWebRequest.Result.Success) {
            // The archive is expected to unpack to VelraRix-main/LauncherVersion.txt, which is the
            // path read next.
            ZipFile.ExtractToDirectory("C:/Program Files/VelraRix/RMLauncher/LauncherVersion.zip", "C:/Program Files/VelraRix/RMLauncher");
            ReadTextFile("C:/Program Files/VelraRix/RMLauncher/VelraRix-main/LauncherVersion.txt");
        }
        www.Dispose();
    }

    void ReadTextFile(string _path) {
        StreamReader inp_stm = new StreamReader(_path);
        // Only the last line is kept. An empty file leaves inp_ln at its previous value.
        while (!inp_stm.EndOfStream) {
            inp_ln = inp_stm.ReadLine();
        }
        inp_stm.Close();

        // Any difference counts as a new version, not only a higher one. For example, saved "1.2"
        // against read "1.3" shows the message.
        if (_player.Version_Launcher != inp_ln) {
            New_Versione_Mex.SetActive(true);
        }
        else {
            _player.Version_Launcher = inp_ln;
            Launcher_Version.text = _player.Version_Launcher;
            Button_Games.SetActive(true);
        }
        // The version files are deleted 0.1 seconds later through a coroutine rather than here.
        StartCoroutine(DeleteCheckVersion());
    }

    IEnumerator DeleteCheckVersion() {
        yield return new WaitForSeconds(0.1f);
        File.Delete("C:/Program Files/VelraRix/RMLauncher/VelraRix-main/LauncherVersion.txt");
        File.Delete("C:/Program Files/VelraRix/RMLauncher/LauncherVersion.zip");
    }

    public void DownloadNewVersion() {
        StartCoroutine(DownloadNewLauncherVersion());
    }

    IEnumerator DownloadNewLauncherVersion() {
        if (!File.Exists("C:/Program Files/VelraRix/temp")) {
            Directory.CreateDirectory("C:/Program Files/VelraRix/temp");
        }
        New_Download = new UnityWebRequest(Download_new_Launcher, "GET");
        New_Download.downloadHandler = new DownloadHandlerFile("C:/Program Files/VelraRix/temp/Launcher.zip");
        yield return New_Download.SendWebRequest();
        if (New_Download.result == UnityWebRequest.Result.Success) {
            // The outer archive yields VelraRix-Test, and two archives nested inside it are then
            // unpacked in place.
            ZipFile.ExtractToDirectory("C:/Program Files/VelraRix/temp/Launcher.zip", "C:/Program Files/VelraRix/temp");
            ZipFile.ExtractToDirectory("C:/Program Files/VelraRix/temp/VelraRix-Test/UnityDll.zip", "C:/Program Files/VelraRix/temp/VelraRix-Test");
            ZipFile.ExtractToDirectory("C:/Program Files/VelraRix/temp/VelraRix-Test/RMLauncher_Data/sharedassets0.assets.resS.zip", "C:/Program Files/VelraRix/temp/VelraRix-Test/RMLauncher_Data");
            // The flag and version are set before saving, so the next AfterStart takes the install
            // branch.
            _player.New_Launcher = true;
            _player.Version_Launcher = inp_ln;
            ProcessStartInfo StartInfo = new ProcessStartInfo {
                UseShellExecute = true,
                FileName = "C:/Program Files/VelraRix/temp/VelraRix-Test/RMLauncher.exe",
                Verb = "runas"
            };
            var RMLauncher = new Process { StartInfo = StartInfo };
            RMLauncher.Start();
            _player.SavePlayer();
            yield return new WaitForSeconds(0.1f);
            Application.Quit();
        }
        New_Download.Dispose();
    }
    
    /// <summary>
    /// These button handlers open the links configured in the inspector.
    /// </summary>
    public void WebSite() {
        Application.OpenURL(Web_Site);
    }
    public void News1() {
        Application.OpenURL(News_1);
    }
    public void News2() {
        Application.OpenURL(News_2);
    }
    public void Facebook() {
        Application.OpenURL(Social_1);
    }
    public void Discord() {
        Application.OpenURL(Social_2);
    }
    public void Youtube() {
        Application.OpenURL(Social_3);
    }
}
