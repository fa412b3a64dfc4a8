// The start's entry: options, then one command a line from standard input, run on the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>One start of the game on a data folder; Do runs one command and returns what it prints.</summary>
public class Session
{
    const string Usage = "usage: wait SECONDS | press X Y | move X Y | release | click PATH | hit NAME | show";
    /// <summary>
    /// Exact argument counts per command; an unknown command or any other count returns Usage.
    /// </summary>
    static readonly Dictionary<string, int> Arguments = new Dictionary<string, int>
        { ["wait"] = 1, ["press"] = 2, ["move"] = 2, ["release"] = 0, ["click"] = 1, ["hit"] = 1, ["show"] = 0 };
    readonly GameObject canvas;

    public Session(RuntimePlatform platform, string dataDir)
    {
        canvas = Scene.Build(dataDir, platform);
    }

    public string Do(string command)
    {
        // Empty entries are dropped, so extra spaces are ignored and a blank line returns "",
        // which Main does not print.
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return "";
        // Only wait, press and move take numbers, and they are checked here with the invariant
        // culture, so F below never meets text it cannot parse.
        bool numbers = w[0] == "wait" || w[0] == "press" || w[0] == "move";
        if (!Arguments.TryGetValue(w[0], out int count) || w.Length != count + 1
            || numbers && !w.Skip(1).All(a => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
            return Usage;
        switch (w[0])
        {
            // wait runs the engine for that long and returns without the extra Step at the end.
            case "wait": Engine.Run(F(w[1])); return "";
            case "press": Engine.Press(new Vector2(F(w[1]), F(w[2]))); break;
            case "move": Engine.Move(new Vector2(F(w[1]), F(w[2]))); break;
            case "release": Engine.Release(); break;
            case "click":
                // The path is looked up from the canvas, as in "beginLayer/btn_shop", and a target
                // under any inactive parent is refused.
                Transform t = canvas.transform.Find(w[1]);
                if (t == null)
                    return "not found: " + w[1];
                if (!t.gameObject.activeInHierarchy)
                    return "not active: " + w[1];
                Engine.Click(t.gameObject);
                break;
            case "hit": return Hit(w[1]);
            // Only show reaches this branch, as every other command is handled or rejected above.
            default: return Scene.Show(canvas);
        }
        // press, move, release and click are each followed by one engine step.
        Engine.Step();
        return "";
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>The craft touches the nearest active object of that name ahead of it, as the engine's physics would report.</summary>
    string Hit(string name)
    {
        Transform craft = canvas.GetComponent<RollyCanvas>().m_sphere;
        if (!craft.gameObject.activeInHierarchy)
            return "craft not active";
        // Candidates need the name, an active object with a Collider and z at or beyond the craft;
        // the lowest z wins, so with the craft at z 5 and matches at 3 and 8, the one at 8 is hit.
        GameObject target = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy && o.GetComponent<Collider>() != null
            && o.transform.position.z >= craft.position.z).OrderBy(o => o.transform.position.z).FirstOrDefault();
        if (target == null)
            return "no " + name + " ahead";
        Engine.Trigger(craft.gameObject, target.GetComponent<Collider>());
        Engine.Step();
        return "";
    }
}

static class Program
{
    static int Main(string[] args)
    {
        RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        // Options come in pairs; an unknown option, another platform or a missing value prints
        // usage and exits with 2.
        for (int i = 0; i < args.Length; i += 2)
        {
            if (i + 1 < args.Length && args[i] == "--platform" && (args[i + 1] == "Android" || args[i + 1] == "WindowsEditor"))
                platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
            else if (i + 1 < args.Length && args[i] == "--data")
                data = args[i + 1];
            else
            {
                Console.Error.WriteLine("usage: Game [--platform Android|WindowsEditor] [--data DIR]");
                return 2;
            }
        }
        Session session = new Session(platform, data);
        string line;
        // Reads until end of input, one command per line; empty results print nothing.
        while ((line = Console.ReadLine()) != null)
        {
            string output = session.Do(line);
            if (output.Length > 0)
                Console.WriteLine(output);
        }
        // Preferences such as the saved diamonds are written once, after input ends.
        PlayerPrefs.Save();
        return 0;
    }
}
