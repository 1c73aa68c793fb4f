// The typed commands of the start: what a player does at the terminal, and what he sees.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Commands
{
    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        // Splits into at most three parts, so "type PATH hello world" keeps "hello world" whole in
        // parts[2]; a blank line gives no parts and is ignored.
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        switch (parts[0])
        {
            // The path is all of the trimmed line after "click ", not parts[1], so a path with
            // spaces, such as the tab "CARDS AND MORE", stays whole.
            case "click": Find(line.Trim().Substring(6), output, go => EngineHost.Click(go)); break;
            case "rclick": Find(line.Trim().Substring(7), output, go => EngineHost.Click(go, UnityEngine.EventSystems.PointerEventData.InputButton.Right)); break;
            case "type": Find(parts[1], output, go => EngineHost.Type(go, parts.Length > 2 ? parts[2] : string.Empty)); break;
            case "slide": Find(parts[1], output, go => go.GetComponent<UnityEngine.UI.Slider>().value = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture)); break;
            // The name must match a KeyCode member; a tenth of a second of frames then lets the
            // game see the press.
            case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(parts[1])); EngineHost.RunFor(0.1f); break;
            case "wait": EngineHost.RunFor(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "show":
                foreach (var t in EngineHost.ActiveTexts().Where(t => !string.IsNullOrEmpty(t.text)))
                    output.WriteLine(Path(t.transform) + ": " + t.text);
                break;
            case "quit": return false;
            default: output.WriteLine("commands: click PATH, rclick PATH, type PATH TEXT, slide PATH VALUE, key KEYCODE, wait SECONDS, show, quit"); break;
        }
        return true;
    }

    /// <summary>
    /// On a hit, the action runs and then 0.1 s of frames pass, so its effect shows before the next
    /// command is read.
    /// </summary>
    static void Find(string path, TextWriter output, Action<GameObject> act)
    {
        var go = EngineHost.FindPath(path);
        if (go == null) output.WriteLine("no object " + path);
        else { act(go); EngineHost.RunFor(0.1f); }
    }

    static string Path(Transform t)
    {
        // Joins names root first, e.g. "Canvas/Lobby/ROULETTE".
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
