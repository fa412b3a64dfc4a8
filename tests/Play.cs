using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game started on a data folder and driven by the start's commands, as a player would.</summary>
static class Play
{
    public static string NewDir() => Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    public static Session Start(string dir = null, RuntimePlatform platform = RuntimePlatform.WindowsEditor)
        => new Session(platform, dir ?? NewDir());

    /// <summary>Past the intro video and the logo: the begin screen.</summary>
    public static Session Begin(string dir = null)
    {
        Session s = Start(dir);
        s.Do("wait 6");
        return s;
    }

    /// <summary>A run started with a press in the start strip.</summary>
    public static Session Running(string dir = null)
    {
        Session s = Begin(dir);
        s.Do("press 360 640");
        return s;
    }

    /// <summary>Runs commands, one a line, and returns what they printed.</summary>
    public static string Run(this Session s, string commands)
        => string.Join("\n", commands.Split('\n').Select(s.Do).Where(o => o.Length > 0));

    /// <summary>Lets the run go on until an object of that name is ahead, then the craft touches it.</summary>
    public static void HitNext(this Session s, string name)
    {
        for (int i = 0; i < 200 && s.Do("hit " + name) != ""; i++)
            s.Do("wait 0.5");
        Assert.Empty(Engine.Errors);
    }

    /// <summary>The value of a show line `path=value`, or null.</summary>
    public static string Value(string show, string path)
        => show.Split('\n').Where(l => l.StartsWith(path + "=")).Select(l => l.Substring(path.Length + 1)).FirstOrDefault();

    /// <summary>The score on the HUD, white or green.</summary>
    public static int Score(string show)
        => int.Parse((Value(show, "playLayer/txt_white_ob") ?? Value(show, "playLayer/txt_green_ob")).TrimStart('#'));

    public static string Layers(string show) => show.Split('\n')[0];

    public static float CraftZ(string show)
    {
        string line = show.Split('\n').First(l => l.StartsWith("craft: "));
        return float.Parse(line.Split(", ")[2].Split(')')[0], System.Globalization.CultureInfo.InvariantCulture);
    }
}
