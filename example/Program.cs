// The start: it does the Unity player's part and no more. It builds the scene's objects and prefabs, sets
// their serialized fields as the scene would, loads the scene, steps frames and turns typed lines into events.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scene {

    /// <summary>
    /// One simulated frame in seconds; Wait turns a duration into whole frames of this length, so 1
    /// second is 50 steps.
    /// </summary>
    public const float Frame = 0.02f;
    /// <summary>
    /// These are kept for Main and Show. Menu is opened by the menu command, BackGround gates taps,
    /// Panels are listed as open or closed, Buttons are searched by click, and Popups hang under
    /// the boss.
    /// </summary>
    public static GameObject Menu, BackGround;
    public static GameObject[] Panels;
    public static MonoBehaviour[] Buttons;
    public static UILabel[] Popups;

    /// <summary>
    /// The position is local to the parent, if one is given. The active state is set last, so an
    /// inactive object is still created and parented.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null, bool active = true) {
        GameObject obj = new GameObject(name);
        if (parent != null) { obj.transform.parent = parent.transform; }
        obj.transform.localPosition = new Vector3(x, y);
        obj.SetActive(active);
        return obj;
    }

    // Serialized fields, set as the scene file would: name, value, name, value...
    static object Set(object target, params object[] fields) {
        // Fields are taken in pairs, so the array needs an even length: each name is followed by
        // the value to store.
        for (int i = 0; i < fields.Length; i += 2) {
            Type type = target.GetType();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // This walks up the base types, because private fields declared in a base class, such
            // as speed in BulletBase for a TapEffect, are not found through the derived type. A
            // name that no class in the chain declares runs type to null and throws.
            while (type.GetField((string)fields[i], flags) == null) { type = type.BaseType; }
            // The value must be assignable to the field's type, or SetValue throws.
            type.GetField((string)fields[i], flags).SetValue(target, fields[i + 1]);
        }
        // Returns the target, so calls can nest and Add can cast the result back to the component
        // type.
        return target;
    }

    /// <summary>
    /// Adds the component and sets its fields in one expression, so the typed result can be passed
    /// straight on as another object's field value.
    /// </summary>
    static T Add<T>(GameObject obj, params object[] fields) where T : Component, new() {
        return (T)Set(obj.AddComponent<T>(), fields);
    }

    static UILabel Label(string name, GameObject parent) {
        return Add<UILabel>(Make(name, 0, 0, parent));
    }

    /// <summary>
    /// Builds an inactive window under parent, with icon, name and text children, and wires them
    /// into GameTextSend's three serialized fields.
    /// </summary>
    static GameTextSend Window(string name, GameObject parent) {
        GameObject window = Make(name, 0, 0, parent, false);
        return Add<GameTextSend>(window, "icon", Add<UISprite>(Make(name + "Icon", 0, 0, window)), "name_label", Label(name + "Name", window), "text_label", Label(name + "Text", window));
    }

    // A prefab: not in the scene, the pool copies it. Its collider child carries the tag.
    static GameObject Prefab<T>(string name, string tag, float speed) where T : BulletBase, new() {
        // Made with no parent and left out of the roots passed to Host.Load, so the prefab itself
        // is never stepped; only the copies ObjectPool makes of it are used.
        GameObject prefab = Make(name, 0, 0, null, false);
        Add<T>(prefab, "speed", speed);
        // The tag sits on a 0.3 by 0.3 collider child, so the object that overlaps the boss
        // carries the bullet kind, not the object holding the script.
        Add<Collider2D>(Make(tag, 0, 0, prefab), "size", new Vector3(0.3f, 0.3f)).gameObject.tag = tag;
        return prefab;
    }

    public static void Load() {
        GameObject manager = Make("GameManager", 0, 0);
        GameObject ui = Make("UIManager", 0, 0);
        Menu = Make("Menu", 0, 0, ui, false);
        // UIManager gets its three labels, created as its own children, and the inactive Menu
        // panel.
        UIManager ui_manager = Add<UIManager>(ui, "coin_label", Label("Coin", ui), "time_label", Label("PlayTime", ui), "tapcount_label", Label("TapCount", ui), "menu_obj", Menu);
        GameObject fade = Make("FadeManager", 0, 0);
        GameObject loading = Make("Loading", 0, 0, fade, false);
        Add<FadeManager>(fade, "fade", Add<SpriteRenderer>(fade), "loading", loading);
        GameObject ad = Make("AdManager", 0, 0);
        Add<AdManager>(ad);

        // Both speaker windows, the boss's and the fleet's, are children of this one inactive
        // object at y -3.
        GameObject text_window = Make("TextWindow", 0, -3, null, false);
        GameObject boss_obj = Make("Boss", 0, 2);
        // Five labels under the boss, also handed to PopupDamageGen, which reuses them in turn.
        Popups = Enumerable.Range(0, 5).Select(i => Label("Popup" + i, boss_obj)).ToArray();
        Animator anim = Add<Animator>(boss_obj);
        // The Animator stub sends HitAnimationCompleted to the boss object when the state with
        // this name finishes its clip.
        anim.events.Add("攻撃ヒット", "HitAnimationCompleted");
        Add<Collider2D>(boss_obj, "size", new Vector3(2, 2));
        BossBase boss = Add<BossBase>(boss_obj, "anim", anim, "bosssprite", Add<SpriteRenderer>(boss_obj), "damage_point", Make("DamagePoint", 0, 0, boss_obj).transform, "damage_effect", Add<PopupDamageGen>(boss_obj, "labels", Popups));

        GameObject explosion = Make("Explosion", 0, 0, null, false);
        Animator explosion_anim = Add<Animator>(explosion);
        // When this state ends, AnimationCompleted runs on the explosion: it calls the callback
        // and deactivates the object.
        explosion_anim.events.Add("爆発", "AnimationCompleted");
        Add<AnimationCompleted2DToPool>(explosion, "anim", explosion_anim);
        GameObject enemy = Make("EnemyManager", 0, 0);
        EnemyManager enemy_manager = Add<EnemyManager>(enemy, "boss", boss, "bossgauge", Add<UISlider>(Make("BossGauge", 0, 0, ui)), "explosion", explosion, "bosstext", Window("BossWindow", text_window));

        GameObject fleet = Make("WarshipManager", 0, 0);
        // Three ships at x -1.5, 0 and 1.5, y -4, all children of the fleet object; their order is
        // the order of the Powers entries.
        Transform[] ships = new[] { -1.5f, 0f, 1.5f }.Select(x => Make("Warship", x, -4, fleet).transform).ToArray();
        WarshipManager warship_manager = Add<WarshipManager>(fleet, "ships", ships, "bullet", Prefab<BulletBase>("Bullet", "ShipAttack", 12), "shiptext", Window("FleetWindow", text_window));

        // 1136 / 200 gives an orthographic size of 5.68. The stub's ScreenToWorldPoint then maps
        // 5.68 * 2 / 1136 = 0.01 units per pixel, or 100 pixels to one unit. One camera serves as
        // the view, UI and background camera.
        Camera camera = Add<Camera>(Make("Camera", 0, 0), "orthographicSize", Screen.height / 200f);
        BackGround = Make("BackGround", 0, 0, null, false);
        GameObject gui_text = Make("GUIText", 0, 0, ui);
        GameObject rectangle = Make("Rectangle", 0, 0, ui, false);
        GameObject admovie = Make("AdMovie", 0, 0, ui, false);
        // The play area's corners are set at (3, 4.5) and (-3, -4.5), and BackGround acts as the
        // tap collider.
        GameManager game_manager = Add<GameManager>(manager,
            "point", new GameManager.ScreenPoint { max = Make("AreaMax", 3, 4.5f).transform, min = Make("AreaMin", -3, -4.5f).transform },
            "view_camera", camera, "ui_camera", camera, "bg_camera", camera,
            "tapprefab", Prefab<TapEffect>("TapMissile", "TapAttack", 10),
            "_warship_manager", warship_manager, "enemy_manager", enemy_manager, "tapcollider", BackGround,
            "textwindow_obj", text_window, "admovie_obj", admovie, "rectangle_obj", rectangle,
            "giftcoin", Label("GiftCoin", ui), "guitext_label", Label("GUITextLabel", gui_text), "guitext_obj", Add<Animation>(gui_text),
            "debug_obj", Set(new GameManager.DebugObject(), "parts", new[] { Make("Debug", 0, 0, ui) }));

        // Show prints the open panels in this order. Loading sits under FadeManager, so it counts
        // as open only while both are active.
        Panels = new[] { text_window, Menu, rectangle, admovie, loading };
        // Click searches in this order, so a public method that both classes declare goes to
        // GameManager.
        Buttons = new MonoBehaviour[] { game_manager, ui_manager };
        // Only these roots are in the scene: everything under them is reached through its parent,
        // while the prefabs and Explosion are not.
        Host.Load("Main", manager, ui, fade, ad, text_window, boss_obj, enemy, fleet, camera.gameObject, BackGround);
    }

    /// <summary>
    /// Rounds to the nearest whole frame, so a duration under half a frame steps nothing.
    /// </summary>
    public static void Wait(float seconds) {
        for (int i = (int)Math.Round(seconds / Frame); i > 0; i--) { Host.Step(Frame); }
    }

    /// <summary>
    /// Walks the active objects depth-first from each root and prints every label, slider or sprite
    /// found; an object holding several of these prints one line for each.
    /// </summary>
    public static void Show() {
        foreach (GameObject obj in Host.Objects(false)) {
            UILabel label = obj.GetComponent<UILabel>();
            UISlider slider = obj.GetComponent<UISlider>();
            UISprite sprite = obj.GetComponent<UISprite>();
            // NUL characters are stripped from label text before printing.
            if (label != null) { Console.WriteLine(obj.name + ": " + label.text.Replace("\0", "")); }
            if (slider != null) { Console.WriteLine(obj.name + ": " + slider.value); }
            if (sprite != null) { Console.WriteLine(obj.name + ": " + sprite.spriteName); }
        }
        Console.WriteLine("open: " + string.Join(", ", Panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        // This count includes inactive objects, unlike the lines above.
        Console.WriteLine("level: " + Application.loadedLevelName + ", objects: " + Host.Objects(true).Count);
    }
}

public static class Program {

    /// <summary>
    /// Loads the scene once, then runs one command per input line until input ends or quit arrives.
    /// </summary>
    public static void Main() {
        Scene.Load();
        string line;
        while ((line = Console.ReadLine()) != null) {
            // A blank line leaves no word, so FirstOrDefault gives null and no case matches;
            // unknown commands are ignored the same way.
            string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (word.FirstOrDefault()) {
                // A wait with no number or a malformed one throws.
                case "wait": Scene.Wait(float.Parse(word[1])); break;
                case "tap":
                    // Coordinates are optional; without them the last mouse position is used
                    // again.
                    if (word.Length > 2) { Input.mousePosition = new Vector3(float.Parse(word[1]), float.Parse(word[2])); }
                    // A tap reaches GameManager only while BackGround is active in the hierarchy,
                    // as a tap on its collider would.
                    if (Scene.BackGround.activeInHierarchy) { Singleton<GameManager>.Instance.OnBackGroundTap(); }
                    break;
                case "menu": Scene.Menu.SetActive(true); break;
                case "click":
                    // GetMethod finds only public methods, and Invoke passes no arguments, so a
                    // method that takes parameters throws.
                    MonoBehaviour button = Scene.Buttons.FirstOrDefault(b => b.GetType().GetMethod(word[1]) != null);
                    if (button != null) { button.GetType().GetMethod(word[1]).Invoke(button, null); }
                    break;
                case "pause": Host.Send("OnApplicationPause", true); break;
                case "resume": Host.Send("OnApplicationPause", false); break;
                case "show": Scene.Show(); break;
                case "quit":
                    // The quit messages go to every active object in this order, then the loop
                    // returns without stepping another frame.
                    Host.Send("OnApplicationQuit");
                    Host.Send("OnDestroy");
                    return;
            }
        }
    }
}
