// The start: does the engine's part and no more. Sets up the stand-in, registers the scenes, loads the
// first scene, runs frames, prints the screen, and turns a typed number into a click on that button.
// Usage: Example.exe [--resources <folder>] [story path, e.g. Demo/Intro]
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        string story = null;
        string resources = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--resources" && i + 1 < args.Length) resources = args[++i];
            else story = args[i];
        }

        Host.Reset(Path.Combine(Path.GetTempPath(), "game-example-save"));
        if (resources != null)
            Host.AddResourcesFolder(Path.GetFullPath(resources));
        Scenes.Register(story);
        Host.LoadScene(Scenes.First);

        string shown = null;
        while (true)
        {
            Host.Run(2f);
            Button[] buttons = Host.VisibleButtons().ToArray();
            string screen = Host.ScreenText();
            if (screen != shown)
            {
                Console.WriteLine("----");
                Console.WriteLine(screen);
                for (int i = 0; i < buttons.Length; i++)
                    Console.WriteLine("[" + (i + 1) + "] " + Label(buttons[i]));
                shown = screen;
            }
            Console.Write("> ");
            string line = Console.ReadLine();
            if (line == null || line.Trim() == "q")
                return 0;
            if (int.TryParse(line.Trim(), out int choice) && choice >= 1 && choice <= buttons.Length)
                Host.Click(buttons[choice - 1]);
            else if (line.Trim().Length > 0)
                Console.WriteLine("Type the number of a button, or q to quit.");
        }
    }

    static string Label(Button button)
    {
        var text = button.GetComponentInChildren<Text>();
        if (text != null) return text.text;
        var tmp = button.GetComponentInChildren<TMPro.TMP_Text>();
        return tmp != null ? tmp.text : button.name;
    }
}
