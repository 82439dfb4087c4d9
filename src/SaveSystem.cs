/*
 * Persists Player's two fields in a fixed binary file: a presence flag, the version string only if
 * present, then the update flag. LoadPlayer reads them back in the same order, so both sequences
 * must change together. LoadPlayer returns null when the file is absent.
 */
using System.IO;

[System.Serializable]
public class PlayerData {
    public string Version_Launcher;
    public bool New_Launcher;

    public PlayerData() {
    }

    /* set the Data */
    public PlayerData(Player player) {
        Version_Launcher = player.Version_Launcher;
        New_Launcher = player.New_Launcher;
    }
}

public class SaveSystem {
    public static void SavePlayer(Player player) {
        string path = "C:/Program Files/VelraRix/rzz/player.rzz";
        // FileMode.Create overwrites any existing save rather than appending to it.
        FileStream stream = new FileStream(path, FileMode.Create);

        PlayerData data = new PlayerData(player);

        BinaryWriter writer = new BinaryWriter(stream);
        // BinaryWriter cannot write a null string, so a leading bool records whether one follows.
        // A null version writes false and then the update flag.
        writer.Write(data.Version_Launcher != null);
        if (data.Version_Launcher != null) {
            writer.Write(data.Version_Launcher);
        }
        writer.Write(data.New_Launcher);
        writer.Close();
    }
    
    public static PlayerData LoadPlayer() {
        string path = "C:/Program Files/VelraRix/rzz/player.rzz";
        if (File.Exists(path)) {
            FileStream stream = new FileStream(path, FileMode.Open);
            BinaryReader reader = new BinaryReader(stream);

            PlayerData data = new PlayerData();
            data.Version_Launcher = reader.ReadBoolean() ? reader.ReadString() : null;
            data.New_Launcher = reader.ReadBoolean();
            reader.Close();
            return data;
        }
        else {
            return null;
        }
    }
}
