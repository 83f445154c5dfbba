// The example: does Unity's part for the game's scripts. It builds each scene in code (Scenes.cs), runs frames,
// feeds the mouse, keys and touches from commands typed on standard input, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // Setting the invariant culture here as well as in F means the "0.0" and "0.00" formats in
        // Show always print a dot as the decimal mark. Parsing in Execute passes the culture
        // explicitly anyway.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Register fills Engine.scenes, including entry 0 (the main menu builder), before the
        // first Load asks for scene 0.
        Scenes.Register();
        Engine.Load(0);
        // Commands are read until standard input ends, when ReadLine returns null. Each line goes
        // through Execute in order, so a script of commands replays the same session.
        string line;
        while ((line = Console.ReadLine()) != null) Execute(line);
    }

    /// Carries out one typed command (the README lists them).
    public static void Execute(string line)
    {
        // Empty entries are dropped, so "click  Play" with two spaces still gives the words
        // "click" and "Play", and a blank line gives no words at all.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing, so command scripts can hold comments.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // F reads word i as a float. A missing word or a bad number throws, and nothing here
        // catches it.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "load": Engine.Load(int.Parse(w[1])); break;
            case "wait": Engine.Run(F(1)); break;
            case "show": Show(); break;
            // Without a second word k is 1, the first shown button with that name; "click Level 2"
            // picks the second one.
            case "click": Click(w[1], w.Length > 2 ? int.Parse(w[2]) : 1); break;
            case "mouse": Input.mousePosition = new Vector3(F(1), F(2), 0); break;
            case "down": Input.SetButton(int.Parse(w[1]), true); break;
            case "up": Input.SetButton(int.Parse(w[1]), false); break;
            // Enum.Parse is case-sensitive here and throws on a name that is not a KeyCode member.
            case "key": Input.SetKey(Enum.Parse<KeyCode>(w[1]), true); break;
            case "unkey": Input.SetKey(Enum.Parse<KeyCode>(w[1]), false); break;
            case "axis": Input.SetAxis(w[1], F(2)); break;
            // A touch takes four numbers, two screen points. untouch passes no points at all.
            case "touch": Input.SetTouches(new Vector2(F(1), F(2)), new Vector2(F(3), F(4))); break;
            case "untouch": Input.SetTouches(); break;
            default: Console.WriteLine($"unknown command: {line}"); break;
        }
    }

    /// <summary>
    /// Only objects active in the hierarchy count, but a component's own enabled flag is not
    /// checked. Results follow Engine.sceneObjects order, which is what click's index counts
    /// through.
    /// </summary>
    static IEnumerable<T> Shown<T>() where T : Component => Engine.sceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());

    static bool Under<T>(Component c) where T : Component
    {
        // The walk starts at the component's own transform, so a Castle on the same object also
        // counts. Program uses this to leave castle UI out of the general lists, since each castle
        // line already reports it.
        for (var t = c.transform; t != null; t = t.parent) if (t.GetComponent<T>() != null) return true;
        return false;
    }

    /// A button responds while it is enabled and active and no CanvasGroup above it is at alpha 0.
    public static bool Responds(Button b)
    {
        // Any CanvasGroup at alpha 0 or below, on the button or on any ancestor, blocks it even
        // when the button itself is enabled and active.
        for (var t = b.transform; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.alpha <= 0) return false;
        return b.enabled && b.gameObject.activeInHierarchy;
    }

    public static void Click(string name, int k)
    {
        // Skip with a count of zero or less skips nothing, so k = 0 acts like k = 1. A k larger
        // than the number of matches gives null and the "no button" message.
        var button = Shown<Button>().Where(b => b.name == name).Skip(k - 1).FirstOrDefault();
        // A button that is shown but does not respond is reported rather than clicked, so its
        // onClick never runs.
        if (button == null) Console.WriteLine($"no button {name} {k} is shown");
        else if (!Responds(button)) Console.WriteLine($"{name} does not respond");
        else button.onClick.Invoke();
    }

    /// <summary>
    /// The palette entry with the smallest summed RGB difference wins, and alpha is ignored. For
    /// (0.25, 0.45, 0.9), blue scores 0.05 + 0.05 + 0.1 = 0.2, so the colour prints as "blue".
    /// OrderBy is stable, so a tie goes to the earlier entry.
    /// </summary>
    static string Name(Color c) => Scenes.colours.OrderBy(p => Math.Abs(p.Item2.r - c.r) + Math.Abs(p.Item2.g - c.g) + Math.Abs(p.Item2.b - c.b)).First().Item1;

    static void Show()
    {
        var camera = Camera.main;
        Console.WriteLine($"== scene {Application.loadedLevel} at {Time.timeSinceLevelLoad:0.0} s; camera at {camera?.transform.position} turned {camera?.transform.eulerAngles}");
        foreach (var l in Shown<levels>())
            Console.WriteLine($"{l.name}: {(l.open ? "done" : "not done")}, {(l.playable ? "playable" : "locked")}, {l.stars.Count(s => s.enabled)} stars, best time {l.curtime} s");
        // Castles are numbered by their place in this array plus one. A castle's target is looked
        // up in the same array, so within one show "castle 2" always means the same castle.
        var castles = UnityEngine.Object.FindObjectsOfType<Castle>();
        foreach (var c in castles)
        {
            var at = c.transform.position;
            // The Where test uses UnityEngine.Object's truth test, so null and destroyed soldiers
            // are both dropped before counting.
            var soldiers = c.soldiers.Where(s => s).ToList();
            // The castle's upgrade and cancel buttons are listed only while its buttons panel has
            // alpha above 0.
            var menu = c.buttons.GetComponent<CanvasGroup>().alpha > 0 ? ", menu open: " + string.Join(", ", new[] { c.upgradebutton, c.cancelbutton }.Select(b => b.name + (Responds(b.GetComponent<Button>()) ? " responds" : " does not respond"))) : "";
            Console.WriteLine($"castle {Array.IndexOf(castles, c) + 1} at {at} screen {(Vector2)camera.WorldToScreenPoint(at)}: owner {c.playerid}, level {c.keeptext.text}, health {c.health}, range {c.range}, "
                + $"soldiers {c.soldiercount} ({soldiers.Count(s => !s.knight)} villagers, {soldiers.Count(s => s.knight)} knights, {soldiers.Count(s => s.state == "idle")} in formation), "
                + $"{c.state}{(c.target ? " castle " + (Array.IndexOf(castles, c.target) + 1) : "")}{menu}{(c.circle.enabled ? ", circle shown" : "")}{(c.arrow.enabled ? $", arrow {c.arrow.rectTransform.sizeDelta.y:0}" : "")}");
        }
        foreach (var m in Shown<castlesave>()) Console.WriteLine($"marker at {m.transform.position}: owner {m.CastleId}");
        foreach (var g in Shown<Graphic>().Where(g => g.GetComponent<BaseVertexEffect>() != null))
            Console.WriteLine($"gradient on {g.name}: corners " + string.Join(", ", g.Draw().Select(v => v.color)));
        // Disabled and empty texts are skipped, and line breaks print as " / " so each text stays
        // on one output line.
        foreach (var t in Shown<Text>().Where(t => t.enabled && t.text != "" && !Under<Castle>(t)))
            Console.WriteLine($"text {t.name}: {t.text.Replace("\n", " / ")}");
        var buttons = Shown<Button>().Where(b => !Under<Castle>(b));
        if (buttons.Any()) Console.WriteLine("buttons: " + string.Join(", ", buttons.Select(b => b.name + (Responds(b) ? "" : " (does not respond)"))));
        // Only visible panels print. The scale shown is the x component alone.
        foreach (var g in Shown<CanvasGroup>().Where(g => g.alpha > 0 && !Under<Castle>(g)))
            Console.WriteLine($"panel {g.name}: alpha {g.alpha:0.00}, scale {g.transform.localScale.x:0.00}");
        // Only cloned images count. They are grouped by prefab name plus nearest palette colour,
        // giving entries like "3 dot blue".
        foreach (var r in Shown<radar>())
            Console.WriteLine($"minimap: camera at {r.camerasign.anchoredPosition}, " + string.Join(", ", r.GetComponentsInChildren<Image>().Where(i => i.name.EndsWith("(Clone)"))
                .GroupBy(i => i.name.Replace("(Clone)", "") + " " + Name(i.color)).Select(g => $"{g.Count()} {g.Key}")));
        foreach (var f in Shown<fader>()) Console.WriteLine($"fader: alpha {f.img.color.a:0.00}");
        foreach (var s in Shown<AudioSource>().Where(s => s.played.Count > 0))
        {
            // A clip played three times since the last show prints once as "hit1 x3".
            Console.WriteLine($"sounds ({s.name}): " + string.Join(", ", s.played.GroupBy(p => p).Select(p => p.Count() > 1 ? $"{p.Key} x{p.Count()}" : p.Key)));
            // Clearing after printing means the next show lists only the sounds played since this
            // one.
            s.played.Clear();
        }
    }
}
