// Stand-in for the game engine (UnityEngine): logging, saved preferences, resources, web requests and yield instructions.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Writes to Player.log in the persistent data folder, keeping the screen output clean.</summary>
    public static class Debug
    {
        static StreamWriter log;

        static void Write(string level, object message)
        {
            if (log == null) log = new StreamWriter(Path.Combine(Engine.dataPath, "Player.log"), true) { AutoFlush = true };
            log.WriteLine(level + message);
        }

        internal static void Close() { if (log != null) log.Dispose(); log = null; }
        public static void Log(object message) { Write("", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    /// <summary>Ints and strings kept in a file under the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new Dictionary<string, int>(); public Dictionary<string, string> strings = new Dictionary<string, string>(); }
        static Store store = new Store();
        static string File_ { get { return Path.Combine(Engine.dataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            store = File.Exists(File_) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(File_)) : new Store();
        }

        public static void Save() { File.WriteAllText(File_, JsonConvert.SerializeObject(store)); }
        public static int GetInt(string key, int defaultValue = 0) { int v; return store.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return store.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { store.ints[key] = value; store.strings.Remove(key); Save(); }
        public static void SetString(string key, string value) { store.strings[key] = value; store.ints.Remove(key); Save(); }
    }

    /// <summary>
    /// Text assets from the game's Resources folder (copied beside the build), prefabs the start
    /// registered, and a blank placeholder named after its path for any other asset asked for by type.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, null); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            Object asset = Engine.Asset(path);
            if (asset != null) return type == null || type.IsInstanceOfType(asset) ? asset : null;
            if (type == null || type == typeof(TextAsset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string file = Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir), f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
                if (file != null) asset = new TextAsset(File.ReadAllBytes(file));
            }
            if (asset == null && type != null && type != typeof(GameObject) && !type.IsAbstract)
                asset = (Object)Activator.CreateInstance(type, true);
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            Engine.AddAsset(path, asset);
            return asset;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
    }

    public class YieldInstruction { }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>
    /// No network here: a request to a host the start pointed at a replacement (Engine.Hosts) is
    /// answered by it; any other ends at once with an error, as offline.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            Func<string, string> server;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && Engine.Hosts.TryGetValue(uri.Host, out server)) text = server(url);
            else error = "Cannot resolve destination host";
        }

        public bool isDone { get { return true; } }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public override bool keepWaiting { get { return !isDone; } }
    }
}
