// The example's scenes, built in code as Unity's scene files would hold them (PLAN.md), with blank placeholder art.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static readonly (string, Color)[] colours =
    {
        ("grey", new Color(0.6f, 0.6f, 0.6f)), ("blue", new Color(0.2f, 0.4f, 1)), ("red", new Color(1, 0.2f, 0.2f)),
        ("green", new Color(0.2f, 0.8f, 0.2f)), ("yellow", new Color(1, 0.9f, 0.2f)), ("black", Color.black), ("white", Color.white),
    };

    public static void Register()
    {
        Engine.scenes[0] = MainMenuScene;
    }

    static GameObject Obj(string name, Transform parent = null, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    static GameObject Ui(string name, Transform parent) => Obj(name, parent, typeof(RectTransform));

    static Image Img(string name, Transform parent, Color color, bool enabled = true)
    {
        var image = Ui(name, parent).AddComponent<Image>();
        image.color = color;
        image.enabled = enabled;
        return image;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        var t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
    {
        var b = Img(name, parent, Color.white).gameObject.AddComponent<Button>();
        b.onClick.AddCall(target, method, args);
        return b;
    }

    static GameObject Panel(string name, Transform parent, float alpha)
    {
        var g = Ui(name, parent);
        g.AddComponent<CanvasGroup>().alpha = alpha;
        return g;
    }

    static GameObject MainCamera(Vector3 position, Vector3 angles)
    {
        var g = Obj("Main Camera", null, typeof(Camera));
        g.tag = "MainCamera";
        g.transform.position = position;
        g.transform.eulerAngles = angles;
        return g;
    }

    static void Fader(Transform canvas) => Img("fader", canvas, Color.black).gameObject.AddComponent<fader>().img = canvas.GetChild(canvas.childCount - 1).GetComponent<Image>();

    static void MainMenuScene()
    {
        var menu = MainCamera(new Vector3(0, 40, -20), new Vector3(70, 0, 0)).AddComponent<MainMenu>();
        var canvas = Ui("Canvas", null).transform;
        var title = Panel("Title", canvas, 0);
        Txt("Name", title.transform, "Castle Conquest");
        Btn("Play", title.transform, menu, "menustate", 1);
        var page = Panel("Levels", canvas, 0);
        Btn("Back", page.transform, menu, "menustate", -1);
        for (int i = 1; i <= 2; i++)
        {
            var button = Btn("Level" + i, page.transform, menu, "playit", i);
            button.enabled = false;
            var l = button.gameObject.AddComponent<levels>();
            l.level = i;
            l.playable = i == 1;
            l.times = new[] { 60 * i, 120 * i, 180 * i };
            l.stars = Enumerable.Range(1, 3).Select(s => Img("Star" + s, button.transform, colours[4].Item2, false)).ToArray();
            l.closed = Img("Closed", button.transform, colours[0].Item2, false);
            l.locked = Img("Locked", button.transform, colours[5].Item2, false);
            l.button = button;
        }
        Btn("Editor", page.transform, menu, "playit", 13);
        menu.menus = new[] { title, page };
        Fader(canvas);
    }
}
