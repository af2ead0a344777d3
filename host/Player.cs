// Stand-in for the Unity player: loads a scene, runs the frame loop and takes the player's input
// as typed commands, one a line (see README.md).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Reads one command per line from standard input until it ends and prints each result at once;
    /// the first argument names the starting scene, intro when none is given.
    /// </summary>
    static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "intro");
        string line;
        while ((line = Console.ReadLine()) != null) Console.Write(Run(line));
    }

    /// <summary>A fresh player with the scene loaded.</summary>
    public static void Start(string scene)
    {
        // Invariant culture keeps number parsing and printing independent of the machine's locale,
        // so "0.5" in a command is a half everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Registering fills Engine.scenes, which Load indexes by name; any name other than intro,
        // main_menu or map makes Load throw.
        Scenes.Register();
        // Reset comes before Load, so objects and input from an earlier Start are gone before the
        // new scene is built.
        Engine.Reset();
        Engine.Load(scene);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>Runs one command; returns what it prints.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so runs of spaces count as one; p[0] is the command and rest
        // is the text after it, inner spaces kept, for object paths and axis names.
        string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0) return "";
        string rest = line.Trim().Substring(p[0].Length).Trim();
        // Any exception, e.g. a missing argument, a number that does not parse or an unknown key
        // name, becomes an error line, so the input loop goes on.
        try
        {
            switch (p[0])
            {
                case "frames": Frames(int.Parse(p[1])); break;
                case "press": Input.SetKey(Enum.Parse<KeyCode>(p[1], true), true); break;
                case "release": Input.SetKey(Enum.Parse<KeyCode>(p[1], true), false); break;
                case "type":
                    // Each character is a key held for one frame and released for the next, so "ab
                    // c" takes eight frames; upper-casing matches KeyCode names such as A, and a
                    // character naming no KeyCode stops with an error.
                    foreach (char c in rest.ToUpperInvariant())
                    {
                        var key = c == ' ' ? KeyCode.Space : Enum.Parse<KeyCode>(c.ToString());
                        Input.SetKey(key, true);
                        Frames(1);
                        Input.SetKey(key, false);
                        Frames(1);
                    }
                    break;
                // The axis name is everything before the last space, so it may hold spaces: "axis
                // Mouse X -1" sets "Mouse X" to -1, and unlike scroll nothing resets it here.
                case "axis": Input.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), float.Parse(p[^1])); break;
                case "scroll": Input.SetAxis("Mouse ScrollWheel", float.Parse(p[1])); Frames(1); Input.SetAxis("Mouse ScrollWheel", 0); break;
                case "mouse": Mouse(float.Parse(p[1]), float.Parse(p[2])); break;
                case "down": Input.SetMouseButton(int.Parse(p[1]), true); break;
                case "up": Input.SetMouseButton(int.Parse(p[1]), false); break;
                case "click":
                case "rclick":
                    Mouse(float.Parse(p[1]), float.Parse(p[2]));
                    int button = p[0] == "click" ? 0 : 1;
                    Input.SetMouseButton(button, true);
                    Frames(1);
                    Input.SetMouseButton(button, false);
                    Frames(1);
                    break;
                case "drag":
                    // drag x0 y0 x1 y1 presses at the start, moves a quarter of the way after each
                    // of four frames, then releases after one more: from (0, 0) to (100, 40) the
                    // pointer visits (25, 10), (50, 20), (75, 30) and (100, 40), six frames in
                    // all.
                    float[] v = p.Skip(1).Take(4).Select(float.Parse).ToArray();
                    Mouse(v[0], v[1]);
                    Input.SetMouseButton(0, true);
                    for (int i = 1; i <= 4; i++)
                    {
                        Frames(1);
                        Mouse(v[0] + (v[2] - v[0]) * i / 4, v[1] + (v[3] - v[1]) * i / 4);
                    }
                    Frames(1);
                    Input.SetMouseButton(0, false);
                    Frames(1);
                    break;
                case "ui":
                    // Find throws for a missing path; an object that exists but is inactive is
                    // refused before the event system is asked to click it.
                    var target = Find(rest);
                    if (!target.activeInHierarchy) return $"error: {rest} is not active\n";
                    EventSystem.current.Click(target);
                    break;
                case "hover": EventSystem.current.Point(rest.Length == 0 ? null : Find(rest)); break;
                case "show": return Show();
                case "inspect": return Inspect(Find(rest));
                default: return $"error: unknown command '{p[0]}'\n";
            }
        }
        catch (Exception e)
        {
            return $"error: {e.Message}\n";
        }
        return "";
    }

    /// <summary>The pointer to a screen pixel, off the UI.</summary>
    static void Mouse(float x, float y)
    {
        EventSystem.current.Point(null);
        Input.mousePosition = new Vector3(x, y, 0);
    }

    /// <summary>An object by its names from the root, joined by '/'.</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // The first name is matched against root objects only, taking the first hit when several
        // share it; each further name steps to a child with Transform.Find, and a null anywhere
        // ends in the ArgumentException below.
        var t = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(r => r.parent == null && r.name == names[0]);
        foreach (string name in names.Skip(1)) t = t?.Find(name);
        return t?.gameObject ?? throw new ArgumentException("no object at " + path);
    }

    /// <summary>The screen as text.</summary>
    static string Show()
    {
        var s = new StringBuilder();
        s.AppendLine("scene " + SceneManager.GetActiveScene().name);
        s.AppendLine("cursor " + (Cursor.texture?.name ?? "none"));
        if (GUI.drawnTexture != null) s.AppendLine($"gui {GUI.drawnTexture.name} alpha {GUI.drawnColor.a:F3}");
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Show(s, root, 0);
        return s.ToString();
    }

    static void Show(StringBuilder s, Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        s.Append(' ', depth * 2).Append(t.name);
        // Objects under a root carrying a CanvasScaler are UI and print rounded pixel position and
        // size; the rest print world position, rotation when not zero and, when the main camera
        // has them in front (z > 0), their screen pixel.
        if (t.root.GetComponent<CanvasScaler>() != null)
            s.Append($" rect ({t.position.x:F0}, {t.position.y:F0}) size {((RectTransform)t).sizeDelta}");
        else
        {
            s.Append(" at " + t.position);
            if (t.eulerAngles != Vector3.zero) s.Append(" rot " + t.eulerAngles);
            var screen = Camera.main?.WorldToScreenPoint(t.position);
            if (screen?.z > 0) s.Append($" screen ({screen.Value.x:F0}, {screen.Value.y:F0})");
        }
        var text = t.GetComponent<Text>();
        if (text != null) s.Append($" text \"{text.text.Replace("\n", "\\n")}\"");
        var image = t.GetComponent<Image>();
        if (image != null) s.Append($" image fill {image.fillAmount:F2} color {image.color}" + (image.sprite != null ? " sprite " + image.sprite.name : ""));
        var label = t.GetComponent<TextMesh>();
        if (label != null) s.Append($" label \"{label.text}\"");
        var renderer = t.GetComponent<MeshRenderer>();
        if (renderer != null) s.Append(" materials " + string.Join(", ", renderer.sharedMaterials.Select(m => m.name + " " + m.color)));
        s.AppendLine();
        foreach (Transform child in t) Show(s, child, depth + 1);
    }

    /// <summary>The public fields of the scripts on an object.</summary>
    static string Inspect(GameObject g)
    {
        var s = new StringBuilder();
        foreach (var script in g.GetComponents<MonoBehaviour>())
        {
            s.AppendLine(script.GetType().Name);
            foreach (var f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                s.AppendLine($"  {f.Name} = {Format(f.GetValue(script))}");
        }
        return s.ToString();
    }

    /// <summary>
    /// Unity objects print by name, or null when they compare equal to null; strings are matched
    /// before IEnumerable so they are not split into characters, and other collections print their
    /// items recursively, e.g. [PLASMA_TURRET, LASER_TURRET].
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o == null ? "null" : o.name,
        string text => text,
        IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
        _ => value.ToString(),
    };
}
