using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the game's scene, loads it and plays the commands read from standard input,
/// one a line (# starts a comment). The end of input quits. Usage: Host [PREFS_FILE].
/// </summary>
public static class Host
{
    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start(Path.GetFullPath(args.Length > 0 ? args[0] : "playerprefs.json"));
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null) Run(line);
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>A fresh engine with the prefs file given (null: in memory), the scene built and loaded.</summary>
    public static void Start(string prefsFile, Action prepare = null)
    {
        Engine.Reset(prefsFile);
        if (prepare != null) prepare();
        Scene.Build();
        Engine.Load();
    }

    public static void Run(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        line = line.Trim();
        if (line.Length == 0) return;
        string[] parts = line.Split(new[] { ' ' }, 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        Console.WriteLine("> " + line);
        switch (parts[0])
        {
            case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "tap":
                GameObject target = Engine.FindPath(rest);
                if (target == null || !target.activeInHierarchy) Console.WriteLine("! no active object at " + rest);
                else Engine.Tap(target);
                break;
            case "touch":
                string[] xy = rest.Split(' ');
                Engine.Touch(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                break;
            case "drag":
                int space = rest.LastIndexOf(' ');
                GameObject dragged = space > 0 ? Engine.FindPath(rest.Substring(0, space)) : null;
                if (dragged == null || !dragged.activeInHierarchy) Console.WriteLine("! no active object at " + rest);
                else Engine.Drag(dragged, float.Parse(rest.Substring(space + 1), CultureInfo.InvariantCulture));
                break;
            case "key":
                KeyCode key;
                if (Enum.TryParse(rest, out key)) Engine.Key(key); else Console.WriteLine("! unknown key " + rest);
                break;
            case "focus": Engine.Focus(rest == "on"); Engine.Frame(); break;
            case "push": Push(rest); break;
            case "show": Console.Write(Show()); break;
            default: Console.WriteLine("! unknown command " + parts[0]); break;
        }
    }

    static void Push(string json)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        foreach (KeyValuePair<string, System.Text.Json.JsonElement> pair in System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, System.Text.Json.JsonElement>>(json))
            data[pair.Key] = pair.Value.ValueKind == System.Text.Json.JsonValueKind.String ? pair.Value.GetString() : pair.Value.ToString();
        OneSignal.OpenNotification(data);
        Engine.Frame();
    }

    /// <summary>The screen: each active object by its path, with what it shows.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (Transform root in Engine.Roots) Show(root.gameObject, sb);
        return sb.ToString();
    }

    static void Show(GameObject go, StringBuilder sb)
    {
        if (!go.activeInHierarchy) return;
        List<string> what = new List<string>();
        Text text = go.GetComponent<Text>();
        if (text != null) what.Add("\"" + text.text + "\"");
        SimpleToggle simpleToggle = go.GetComponent<SimpleToggle>();
        Toggle toggle = go.GetComponent<Toggle>();
        SimpleButton button = go.GetComponent<SimpleButton>();
        if (simpleToggle != null) what.Add(simpleToggle.isOn ? "[toggle on]" : "[toggle off]");
        else if (toggle != null) what.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
        else if (button != null) what.Add(button.interactable ? "[button]" : "[button, not interactable]");
        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.sprite != null)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
            what.Add("sprite " + sprite.sprite.name + " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
        }
        Image image = go.GetComponent<Image>();
        if (image != null && image.sprite != null) what.Add("sprite " + image.sprite.name);
        sb.AppendLine(Engine.PathOf(go) + (what.Count > 0 ? " " + string.Join(" ", what) : ""));
        foreach (Transform child in go.transform) Show(child.gameObject, sb);
    }
}
