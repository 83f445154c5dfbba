// The example's scenes, built in code as Unity's scene files would hold them, with blank placeholder art.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The order matters. Castles take the first five colours (grey, blue, red, green, yellow),
    /// soldier clothes take blue to yellow through Skip(1).Take(4), and MainMenuScene picks colours
    /// by index (0 grey, 4 yellow, 5 black). Program.Name matches against all seven.
    /// </summary>
    public static readonly (string, Color)[] colours =
    {
        ("grey", new Color(0.6f, 0.6f, 0.6f)), ("blue", new Color(0.2f, 0.4f, 1)), ("red", new Color(1, 0.2f, 0.2f)),
        ("green", new Color(0.2f, 0.8f, 0.2f)), ("yellow", new Color(1, 0.9f, 0.2f)), ("black", Color.black), ("white", Color.white),
    };

    /// <summary>
    /// Only scene numbers 0, 1, 2, 12 and 13 get a builder here.
    /// </summary>
    public static void Register()
    {
        Engine.scenes[0] = MainMenuScene;
        Engine.scenes[1] = TutorialLevel;
        // Scene 2 has owner 1 at (0, -14), owner 2 at (0, 14), and two owner-0 castles at x = -14
        // and x = 14.
        Engine.scenes[2] = () => Level((0, -14, 1), (0, 14, 2), (-14, 0, 0), (14, 0, 0));
        Engine.scenes[12] = CustomLevel;
        Engine.scenes[13] = EditorScene;
    }

    /// <summary>
    /// With parent null the object stays at the root. SetParent with false keeps the child's local
    /// position, rotation and scale as they were.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Adding RectTransform at creation is what makes the later casts to RectTransform and the
    /// rectTransform properties valid.
    /// </summary>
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

    /// <summary>
    /// Each button sits on a white Image. The target, method name and arguments go to
    /// onClick.AddCall, and Program.Click later runs them through onClick.Invoke.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
    {
        var b = Img(name, parent, Color.white).gameObject.AddComponent<Button>();
        b.onClick.AddCall(target, method, args);
        return b;
    }

    /// <summary>
    /// A panel at alpha 0 is hidden and, through Program.Responds, mutes every button inside it.
    /// </summary>
    static GameObject Panel(string name, Transform parent, float alpha)
    {
        var g = Ui(name, parent);
        g.AddComponent<CanvasGroup>().alpha = alpha;
        return g;
    }

    static GameObject MainCamera(Vector3 position, Vector3 angles)
    {
        var g = Obj("Main Camera", null, typeof(Camera));
        // The MainCamera tag is what lets Camera.main, which Program.Show reads, find this camera.
        g.tag = "MainCamera";
        g.transform.position = position;
        g.transform.eulerAngles = angles;
        return g;
    }

    static void Fader(Transform canvas)
    {
        var img = Img("fader", canvas, Color.black);
        img.gameObject.AddComponent<fader>().img = img;
    }

    static void MainMenuScene()
    {
        // The menu camera sits 40 units up and 20 back, tilted 70 degrees down.
        var menu = MainCamera(new Vector3(0, 40, -20), new Vector3(70, 0, 0)).AddComponent<MainMenu>();
        var canvas = Ui("Canvas", null).transform;
        // Both menu pages start at alpha 0, so none of their buttons respond until something
        // raises the alpha.
        var title = Panel("Title", canvas, 0);
        Txt("Name", title.transform, "Castle Conquest").gameObject.AddComponent<Gradient>();
        // Play passes 1 and Back passes -1 to menustate.
        Btn("Play", title.transform, menu, "menustate", 1);
        var page = Panel("Levels", canvas, 0);
        Btn("Back", page.transform, menu, "menustate", -1);
        for (int i = 1; i <= 2; i++)
        {
            var button = Btn("Level" + i, page.transform, menu, "playit", i);
            // Level buttons start disabled, so they do not respond until their enabled flag is set
            // again.
            button.enabled = false;
            var l = button.gameObject.AddComponent<levels>();
            l.level = i;
            // Only level 1 starts playable.
            l.playable = i == 1;
            // The times scale with the level: level 1 gets 60, 120 and 180, and level 2 gets 120,
            // 240 and 360.
            l.times = new[] { 60 * i, 120 * i, 180 * i };
            // Three yellow star images start hidden, as do the grey Closed and black Locked
            // images, leaving the levels component to show the right ones.
            l.stars = Enumerable.Range(1, 3).Select(s => Img("Star" + s, button.transform, colours[4].Item2, false)).ToArray();
            l.closed = Img("Closed", button.transform, colours[0].Item2, false);
            l.locked = Img("Locked", button.transform, colours[5].Item2, false);
            l.button = button;
        }
        // 13 is the editor scene's number in Register.
        Btn("Editor", page.transform, menu, "playit", 13);
        menu.menus = new[] { title, page };
        Fader(canvas);
    }

    /// <summary>
    /// The parts are named name1 to nameN and start inactive.
    /// </summary>
    static GameObject[] Parts(string name, Transform parent, int count) =>
        Enumerable.Range(1, count).Select(i => { var g = Obj(name + i, parent); g.SetActive(false); return g; }).ToArray();

    static GameObject Prefab(string name, params Type[] types) => Engine.Prefab(Obj(name, null, types));

    /// The frame every level scene shares: camera with sound, player, score, menus, minimap, scenery and the ground.
    static Transform LevelFrame()
    {
        // Level cameras sit 20 up and 20 back, tilted 50 degrees down.
        var camera = MainCamera(new Vector3(0, 20, -20), new Vector3(50, 0, 0));
        // 1 << 8 is the mask for layer 8 alone, the layer CastlePrefab puts castles on.
        camera.AddComponent<cam>().keeplayer = 1 << 8;
        var s = camera.AddComponent<sound>();
        // The thirteen clips are named placeholders, and their order gives each one its array
        // index.
        s.clips = new[] { "appear", "hit1", "hit2", "hit3", "hit4", "hit5", "hit6", "hit7", "hit8", "health", "win", "loss", "page" }.Select(n => new AudioClip { name = n }).ToArray();
        s.audioplay = camera.AddComponent<AudioSource>();
        s.audiopitch = camera.AddComponent<AudioSource>();
        var canvas = Ui("Canvas", null).transform;
        Txt("Coordinates", canvas, "x : z").enabled = false;
        var p = Obj("player").AddComponent<player>();
        p.keeplayer = 1 << 8;
        // The mask covers layer 8 (castles) and layer 10 (the floor set in Floor).
        p.holdedlayer = 1 << 8 | 1 << 10;
        p.threshold = 3;
        var score = Obj("ScoreManager").AddComponent<ScoreManager>();
        // Five empty savingdata entries are created, one per counter slot.
        score.counter = Enumerable.Range(0, 5).Select(i => new ScoreManager.savingdata()).ToArray();
        score.soldiercounter = Txt("Soldiers", canvas);
        score.timertext = Txt("Timer", canvas);
        var menu = Ui("menu", canvas).AddComponent<gamemenu>();
        menu.backgr = Img("Background", menu.transform, new Color(0, 0, 0, 0.5f), false);
        // Menu indices are Paused 0, Won 1 and Lost 2. Only Paused gets Resume, and the Pause
        // button opens index 0.
        menu.menus = new[] { "Paused", "Won", "Lost" }.Select((name, i) =>
        {
            var panel = Panel(name, menu.transform, 1);
            if (i == 0) Btn("Resume", panel.transform, menu, "closemenu");
            Btn("Retry", panel.transform, menu, "retry");
            Btn("Exit", panel.transform, menu, "exit");
            panel.AddComponent<disablethis>();
            // The cast holds because Panel builds on Ui, which adds a RectTransform.
            return (RectTransform)panel.transform;
        }).ToArray();
        Btn("Pause", canvas, menu, "openmenu", 0);
        // The achievements panel starts hidden, holding three time texts.
        menu.Achievements = Panel("Achievements", canvas, 0);
        menu.Achievements.AddComponent<showminutes>().achievements = Enumerable.Range(1, 3).Select(i => Txt("Time" + i, menu.Achievements.transform)).ToArray();
        menu.Achievements.AddComponent<disablethis>();
        var map = Ui("radar", canvas);
        ((RectTransform)map.transform).sizeDelta = new Vector2(160, 180);
        var r = map.AddComponent<radar>();
        r.camerasign = Img("CameraSign", map.transform, Color.white).rectTransform;
        r.dot = Prefab("dot", typeof(RectTransform), typeof(Image));
        r.diamond = Prefab("diamond", typeof(RectTransform), typeof(Image));
        var env = Obj("environment").AddComponent<envbuilder>();
        env.trees = new[] { Prefab("tree", typeof(destroyvis)) };
        env.rocks = new[] { Prefab("rock") };
        env.flowers = new[] { Prefab("flower") };
        env.area = new Rect(-40, -40, 40, 40);
        env.range = new Vector2(8, 12);
        env.distance = new Vector2(10, 10);
        // Three clouds are made with their sprites hidden. Their bounds Rect(-100, -100, 200, 200)
        // spans -100 to 100 on both axes.
        for (int i = 0; i < 3; i++)
        {
            var sky = Obj("cloud", null, typeof(SpriteRenderer), typeof(cloud));
            sky.GetComponent<SpriteRenderer>().enabled = false;
            sky.GetComponent<cloud>().boundries = new Rect(-100, -100, 200, 200);
        }
        // An object carrying the alghotirm component is added to each level scene.
        Obj("alghotirm", null, typeof(alghotirm));
        Floor();
        Fader(canvas);
        return canvas;
    }

    static void Floor()
    {
        var floor = Obj("Floor", null, typeof(BoxCollider));
        // Layer 10 is the floor layer included in the player's holdedlayer mask.
        floor.layer = 10;
        floor.GetComponent<BoxCollider>().size = new Vector3(400, 0.1f, 400);
        // A 0.1-thick box centred at y = -0.05 puts its top face at exactly y = 0, the height
        // castles are placed at.
        floor.transform.position = new Vector3(0, -0.05f, 0);
    }

    static GameObject SoldierPrefab(string name, bool knight)
    {
        var g = Obj(name, null, typeof(NavMeshAgent), typeof(NavMeshObstacle), typeof(Animation), typeof(SphereCollider));
        var s = g.AddComponent<soldier>();
        // One chained assignment disables both the soldier component and the NavMeshObstacle in
        // the prefab.
        s.enabled = g.GetComponent<NavMeshObstacle>().enabled = false;
        s.knight = knight;
        // A knight gets 3 health and a villager gets 1.
        s.health = knight ? 3 : 1;
        s.nav = g.GetComponent<NavMeshAgent>();
        // The clips are idle, walk and run, plus attack-01 to attack-08 with lengths 0.5 + i ×
        // 0.05, from 0.55 up to 0.9 seconds.
        g.GetComponent<Animation>().clips = new[] { ("idle-03", 1f), ("walk-01", 1f), ("run-02", 0.7f) }
            .Concat(Enumerable.Range(1, 8).Select(i => ("attack-0" + i, 0.5f + i * 0.05f))).Select(c => new AnimationClip { name = c.Item1, length = c.Item2 }).ToList();
        var collider = g.GetComponent<SphereCollider>();
        // The trigger sphere has a radius of 2.5 and starts disabled.
        collider.isTrigger = true;
        collider.radius = 2.5f;
        collider.enabled = false;
        s.heads = Parts("head", g.transform, 3);
        s.weapons = Parts("weapon", g.transform, 3);
        s.shields = Parts("shield", g.transform, 2);
        Obj("body", g.transform, typeof(SkinnedMeshRenderer));
        // The four materials are named blue, red, green and yellow, from the palette after grey.
        s.clothes = colours.Skip(1).Take(4).Select(c => new Material { name = c.Item1 }).ToArray();
        return Engine.Prefab(g);
    }

    static GameObject CastlePrefab()
    {
        var g = Obj("castle", null, typeof(SphereCollider));
        // Castles go on layer 8, the layer the camera and player masks select.
        g.layer = 8;
        g.GetComponent<SphereCollider>().radius = 3;
        var c = g.AddComponent<Castle>();
        // Castle starts disabled in the prefab. Level turns it on only after setting the owner.
        c.enabled = false;
        g.AddComponent<ai>();
        c.keeps = Parts("keep", g.transform, 3);
        c.colors = colours.Take(5).Select(p => p.Item2).ToArray();
        c.gatherpoint = Obj("gatherpoint", g.transform).transform;
        // Soldiers' gather point is 4 units behind the castle along -z.
        c.gatherpoint.localPosition = new Vector3(0, 0, -4);
        var ui = Ui("ui", g.transform).transform;
        // Turning the UI 90 degrees about x lays it flat over the ground.
        ui.localEulerAngles = new Vector3(90, 0, 0);
        c.arrow = Img("arrow", Ui("arrowparent", ui).transform, Color.white, false);
        c.circle = Img("circle", ui, Color.white, false);
        c.circle.gameObject.AddComponent<turnandjump>();
        c.healthcircle = Img("health", ui, Color.white);
        c.productioncircle = Img("production", ui, Color.white);
        c.upgradecircle = Img("upgrade", ui, Color.white);
        c.rangecircle = Img("range", ui, Color.white, false);
        var holder = Ui("buttonsparent", ui).transform;
        holder.localPosition = new Vector3(0, 0, -1.25f);
        c.buttons = Panel("buttons", holder, 0).transform;
        // The buttons panel is scaled to 0.01 and starts at alpha 0, so its buttons start hidden
        // and not responding.
        c.buttons.localScale = Vector3.one * 0.01f;
        c.buttons.gameObject.AddComponent<menulook>();
        c.cancelbutton = Btn("Cancel", c.buttons, c, "cancel").gameObject;
        c.upgradebutton = Btn("Upgrade", c.buttons, c, "assignupgrade").gameObject;
        // Both castle buttons also start disabled.
        c.cancelbutton.GetComponent<Button>().enabled = c.upgradebutton.GetComponent<Button>().enabled = false;
        c.keeptext = Txt("keeptext", ui);
        c.smoke = Prefab("smoke", typeof(ParticleSystem), typeof(CFX_AutoDestructShuriken));
        c.soldierobj = SoldierPrefab("villager", false);
        c.KnightPrefab = SoldierPrefab("knight", true);
        return Engine.Prefab(g);
    }

    static (Transform, GameObject) Level(params (float x, float z, int owner)[] castles)
    {
        var canvas = LevelFrame();
        var prefab = CastlePrefab();
        foreach (var (x, z, owner) in castles)
        {
            // Instantiate returns an Object, so the clone is cast to GameObject before its Castle
            // is fetched.
            var c = ((GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, 0, z), Quaternion.identity)).GetComponent<Castle>();
            c.playerid = owner;
            c.enabled = true;
        }
        // The prefab is returned as well, so CustomLevel can hand it to castlecreator.
        return (canvas, prefab);
    }

    static void TutorialLevel()
    {
        // The player castle is at (0, -10), with two owner-0 castles at (-12, 2) and (12, 2).
        var (canvas, _) = Level((0, -10, 1), (-12, 2, 0), (12, 2, 0));
        var page = Panel("Tutorial", canvas, 1);
        page.AddComponent<enablethis>();
        var t = page.AddComponent<tutorial>();
        t.txt = Txt("Page", page.transform);
        t.texts = new[] { "Your castle breeds soldiers.Three idle villagers make a knight", "Drag from your castle to another.Your soldiers go there", "Take every castle to win" };
        // Previous passes -1 and Next passes 1 to change.
        Btn("Previous", page.transform, t, "change", -1);
        Btn("Next", page.transform, t, "change", 1);
    }

    static void CustomLevel()
    {
        // Calling Level with no castles builds only the shared frame and the castle prefab.
        var (canvas, prefab) = Level();
        var creator = Obj("castlecreator").AddComponent<castlecreator>();
        creator.keepobj = prefab;
        creator.datas = Txt("Castles", canvas);
    }

    static void EditorScene()
    {
        // The editor camera looks straight down from 40 units up.
        MainCamera(new Vector3(0, 40, 0), new Vector3(90, 0, 0));
        Floor();
        var saver = Obj("castlesaver").AddComponent<castlesaver>();
        var marker = Obj("Circle", null, typeof(SphereCollider));
        marker.GetComponent<SphereCollider>().radius = 1.5f;
        var save = marker.AddComponent<castlesave>();
        // The owner text starts at "0". Plus and Minus pass 1 and -1 to value.
        save.textid = Txt("Owner", marker.transform, "0");
        Btn("Plus", marker.transform, save, "value", 1);
        Btn("Minus", marker.transform, save, "value", -1);
        // The marker becomes the saver's place prefab, for markers to be cloned from.
        saver.place = Engine.Prefab(marker);
        Btn("Save", Ui("Canvas", null).transform, saver, "SaveCastles");
    }
}
