// The start: does the engine's part and no more. Sets up the stand-in, registers the scenes, loads the
// first scene, runs frames, prints the screen, and turns a typed number into a click on that button.
// Usage: Example.exe [--resources <folder>] [--speakers A,B] [story path, e.g. Demo/Intro]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine.UI;

static class Program
{
    static string s_printed = "";

    static int Main(string[] args)
    {
        string story = null, resources = null;
        string[] speakers = new string[0];
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--resources" && i + 1 < args.Length) resources = args[++i];
            else if (args[i] == "--speakers" && i + 1 < args.Length) speakers = args[++i].Split(',');
            else story = args[i];
        }

        Host.Reset(Path.Combine(Path.GetTempPath(), "game-example-save"));
        if (resources != null)
            Host.AddResourcesFolder(Path.GetFullPath(resources));
        Scenes.Register(story, speakers);
        Host.LoadScene(Scenes.First);

        while (true)
        {
            Button[] buttons = Settle();
            for (int i = 0; i < buttons.Length; i++)
                Console.WriteLine("[" + (i + 1) + "] " + Label(buttons[i]));
            Console.Write("> ");
            string line = Console.ReadLine();
            if (line == null || line.Trim() == "q")
                return 0;
            if (int.TryParse(line.Trim(), out int choice) && choice >= 1 && choice <= buttons.Length)
                Host.Click(buttons[choice - 1]);
            else
                Console.WriteLine("Type the number of a button, or q to quit.");
        }
    }

    // Runs frames until the screen stays the same for two seconds, printing each screen that holds
    // for a moment (so text revealed letter by letter shows once, whole); returns the visible buttons.
    static Button[] Settle()
    {
        string current = null;
        float still = 0f;
        for (float t = 0f; t < 60f && still < 2f; t += Host.FrameTime)
        {
            Host.Step();
            string now = ScreenWithoutButtons();
            if (now != current) { current = now; still = 0f; continue; }
            still += Host.FrameTime;
            if (still >= 0.15f && current != s_printed)
            {
                Console.WriteLine("----");
                if (current.Length > 0) Console.WriteLine(current);
                s_printed = current;
            }
        }
        return Host.VisibleButtons().ToArray();
    }

    static string ScreenWithoutButtons()
    {
        var labels = new HashSet<string>(Host.VisibleButtons().Select(Label));
        return string.Join("\n", Host.VisibleTexts().Where(text => !labels.Contains(text)));
    }

    static string Label(Button button)
    {
        var text = button.GetComponentInChildren<Text>();
        if (text != null) return text.text;
        var tmp = button.GetComponentInChildren<TMPro.TMP_Text>();
        return tmp != null ? tmp.text : button.name;
    }
}
