// The start: runs the game server stand-in (unless GAME_API_URL names one) over GameServer.json in
// the data folder, registers the scenes, loads the first scene, and plays the player's input: click,
// type, drag, point, key, wait, and shows the visible texts and the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;

public static class GameHost
{
    public static GameServer Server { get; private set; }
    public static string ApiUrl { get; private set; }

    /// <summary>
    /// Starts the game fresh: stand-ins reset, the game server stand-in if GAME_API_URL is unset (it then points there; its players
    /// are kept in GameServer.json in the data folder), scenes, first scene.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        ApiUrl = Environment.GetEnvironmentVariable("GAME_API_URL");
        if (string.IsNullOrEmpty(ApiUrl))
        {
            Server = GameServer.Start(0, System.IO.Path.Combine(Application.persistentDataPath, "GameServer.json"));
            ApiUrl = Server.Url;
            Environment.SetEnvironmentVariable("GAME_API_URL", ApiUrl);
        }
        Scenes.Register(ApiUrl);
        Engine.LoadScene("ServerUI");
    }

    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>
    /// An object by its path from the root ("a/b/c") or by the end of its path ("b/c"); active ones first.
    /// "path#n" is the n-th active object with that path, in creation order (e.g. the cards in a hand).
    /// </summary>
    public static GameObject Find(string path)
    {
        int hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int n))
            return Engine.Objects.Where(o => o.activeInHierarchy && Matches(o, path.Substring(0, hash))).Skip(n - 1).FirstOrDefault();
        var all = Engine.Objects.ToList();
        return all.Where(o => o.activeInHierarchy).FirstOrDefault(o => Matches(o, path))
               ?? all.FirstOrDefault(o => Matches(o, path));
    }

    static bool Matches(GameObject go, string path)
    {
        var full = Engine.PathOf(go);
        return full == path || full.EndsWith("/" + path);
    }

    static GameObject Need(string path) => Find(path) ?? throw new ArgumentException("no object '" + path + "'");

    public static void Click(string path)
    {
        Pointer.MoveTo(Need(path));
        Engine.Step();
        Pointer.Press();
        Engine.Step();
        Pointer.Release();
        Engine.Step();
    }

    /// <summary>Types into an input field, or moves a slider to a value.</summary>
    public static void Type(string path, string text)
    {
        var go = Need(path);
        var slider = go.GetComponent<Slider>();
        if (slider != null) slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        else (go.GetComponent<InputField>() ?? throw new ArgumentException("'" + path + "' is no input field or slider")).text = text;
        Engine.Step();
    }

    /// <summary>Presses on one object, drags onto another (with a collider object under the pointer too, if given) and lets go.</summary>
    public static void Drag(string from, string to, string world = null)
    {
        var source = Need(from);
        var target = Need(to);
        var hit = world == null ? null : Need(world);
        Pointer.MoveTo(source);
        Engine.Step();
        Pointer.Press();
        Engine.Step();
        Pointer.MoveTo(source);
        Engine.Step();
        if (hit == null) Pointer.MoveTo(target); else Pointer.MoveTo(target, hit);
        Engine.Step(2);
        Pointer.Release();
        Engine.Step();
    }

    /// <summary>Points at one or two objects (a UI object and an object with a collider).</summary>
    public static void Point(string path, string world = null)
    {
        if (world == null) Pointer.MoveTo(Need(path));
        else Pointer.MoveTo(Need(path), Need(world));
        Engine.Step();
    }

    public static void Key(string key)
    {
        Pointer.Key(Enum.Parse<KeyCode>(key, true));
        Engine.Step();
    }

    /// <summary>Every visible text with its object's path.</summary>
    public static List<(string path, string text)> Texts()
    {
        var list = new List<(string, string)>();
        foreach (var go in Engine.Objects.Where(Visible))
        {
            var field = go.GetComponent<InputField>();
            var text = field != null ? "[" + field.text + "]" : Shown(go);
            if (!string.IsNullOrEmpty(text)) list.Add((Engine.PathOf(go), text));
        }
        return list;
    }

    /// <summary>Active, and neither it nor a parent faded out by its animator's clip (alpha 0).</summary>
    static bool Visible(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        for (var t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<Animator>() != null && (t.GetComponent<Graphic>()?.color.a ?? t.GetComponent<SpriteRenderer>()?.color.a) == 0) return false;
        return true;
    }

    /// <summary>The picture an object shows (placeholder art is named after what it shows), as " [name]".</summary>
    static string Picture(GameObject go)
    {
        var renderer = go.GetComponent<SpriteRenderer>();
        var name = go.GetComponent<Image>()?.sprite?.name ?? renderer?.sprite?.name ?? renderer?.material.GetTexture("_BackMainTex")?.name;
        return string.IsNullOrEmpty(name) ? "" : " [" + name + "]";
    }

    /// <summary>The text shown by an object, or null.</summary>
    public static string TextOf(string path)
    {
        var go = Find(path);
        return go == null ? null : Shown(go) ?? go.GetComponent<InputField>()?.text;
    }

    static string Shown(GameObject go) => go.GetComponent<Text>()?.text ?? go.GetComponent<TMPro.TMP_Text>()?.text ?? go.GetComponent<TextMesh>()?.text;

    /// <summary>Runs one typed command; returns what it shows.</summary>
    public static string Run(string line)
    {
        var words = Split(line);
        if (words.Count == 0) return "";
        switch (words[0])
        {
            case "click": Click(words[1]); return "";
            case "type": Type(words[1], words.Count > 2 ? words[2] : ""); return "";
            case "drag": Drag(words[1], words[2], words.Count > 3 ? words[3] : null); return "";
            case "point": Point(words[1], words.Count > 2 ? words[2] : null); return "";
            case "key": Key(words[1]); return "";
            case "wait": Engine.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); return "";
            case "texts": return string.Join("\n", Texts().Select(t => t.path + ": " + t.text.Replace("\n", "\\n")));
            case "scene": return "scene " + Scene + "\n" + string.Join("\n", Engine.Objects.Where(Visible).Select(o => Engine.PathOf(o) + Picture(o)));
            case "page": Find("Book").GetComponent<Book>().currentPage = int.Parse(words[1]); return "";
            case "help": return Help;
            default: return "unknown command '" + words[0] + "'; type help";
        }
    }

    public const string Help =
        "click <path> | type <path> <text or slider value> | drag <from> <to> [<collider object>] | point <path> [<collider object>]\n" +
        "key <KeyCode> | wait <seconds> | page <book page> | texts | scene | help\n" +
        "A path runs from a root object (\"MainCanvas/Room\") or is the end of one (\"Room\"); quote words with spaces;\n" +
        "path#n is the n-th of several active objects with that path (\"MyCard/Card(Clone)#2\").";

    static List<string> Split(string line)
    {
        var words = new List<string>();
        var current = new System.Text.StringBuilder();
        bool quoted = false, any = false;
        foreach (var c in line)
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(current.ToString()); current.Clear(); any = false; }
            else { current.Append(c); any = true; }
        }
        if (any) words.Add(current.ToString());
        return words;
    }
}
