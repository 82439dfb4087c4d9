/*
 * Keeps the launcher's saved state: the version string and a flag for a pending update. On first
 * run it creates the save folder and writes the defaults; otherwise it reads the saved values
 * back.
 */
using System.IO;
using UnityEngine;

public class Player : MonoBehaviour {
    RMLauncher _launcher;
    public GameObject Target;

    public string Version_Launcher;
    public bool New_Launcher;

    void Start() {
        _launcher = Target.GetComponent<RMLauncher>();
        if (!File.Exists("C:/Program Files/VelraRix/rzz/player.rzz")) {
            Directory.CreateDirectory("C:/Program Files/VelraRix/rzz");
            SavePlayer();
        }
        else {
            LoadPlayer();
        }
        // AfterStart reads Version_Launcher and New_Launcher at once, so it is called only after
        // they are saved or loaded.
        _launcher.AfterStart();
    }

    public void SavePlayer() {
        SaveSystem.SavePlayer(this);
    }
    
    public void LoadPlayer() {
        PlayerData data = SaveSystem.LoadPlayer();
        Version_Launcher = data.Version_Launcher;
        New_Launcher = data.New_Launcher;
    }
}
