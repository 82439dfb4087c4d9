// The player: the host's part that builds the scene, sends Start and the buttons, and prints the screen.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One GameObject carries both RMLauncher and Player, so each SendMessage below reaches both
/// components.
/// </summary>
public static class Program {
    public static void Main() {
        GameObject Target = new GameObject();
        RMLauncher Launcher = Target.AddComponent<RMLauncher>();
        Player Player = Target.AddComponent<Player>();
        Launcher.Target = Target;
        Player.Target = Target;
        // Show reads Kb, Launcher_Version, Button_Games and New_Versione_Mex, so each needs an
        // object before the first Show. The two GameObjects start inactive, so the screen shows
        // False until launcher code activates them.
        Launcher.Kb = new Text();
        Launcher.Launcher_Version = new Text();
        Launcher.Patcher = new Slider();
        Launcher.Button_Games = new GameObject();
        Launcher.Button_Games.SetActive(false);
        Launcher.New_Versione_Mex = new GameObject();
        Launcher.New_Versione_Mex.SetActive(false);
        string Folder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        foreach (string Line in File.ReadAllLines(Path.Combine(Folder, "launcher.settings"))) {
            string Name = Line.Substring(0, Line.IndexOf('='));
            // A name that is a field of RMLauncher goes to the launcher; any other name is looked
            // up on Player.
            object Component = typeof(RMLauncher).GetField(Name) != null ? (object)Launcher : Player;
            Component.GetType().GetField(Name).SetValue(Component, Line.Substring(Name.Length + 1));
        }
        Target.SendMessage("Start");
        Show(Launcher);
        string Button;
        // Each input line is taken as a method name and sent to both components, and the screen is
        // printed again. The loop ends when the input ends.
        while ((Button = Console.ReadLine()) != null) {
            Target.SendMessage(Button);
            Show(Launcher);
        }
    }

    static void Show(RMLauncher Launcher) {
        Console.WriteLine("Version " + Launcher.Launcher_Version.text + " | " + Launcher.Kb.text + " | Games " + Launcher.Button_Games.activeSelf + " | New version " + Launcher.New_Versione_Mex.activeSelf);
    }
}
