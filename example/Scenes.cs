// The host's part that Unity plays: builds the objects of the two scenes in code, setting the
// scripts' [SerializeField] fields by name as a scene file would.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The order is meaningful. State maps an animator's ColorInt to a name by index, and each ring
    /// gets one segment per entry in this order.
    /// </summary>
    public static readonly string[] colours = { "Green", "Red", "Yellow", "Blue" };

    // Scene 0: the menu.
    public static void Menu()
    {
        Make("StartClick", null, typeof(StartClick));
        Make("Exit", null, typeof(ReturnKeyToExit));
        // The last argument is a y position in screen pixels, as Label places it.
        Button("StartGame", null, 500);
        Button("QuitGame", null, 300);
    }

    // Scene 1: the game.
    public static void Game()
    {
        GameObject circle = Make("Circle", null, typeof(Circle));
        // The four segments are made as children of the circle before it becomes a prefab, so
        // Prefab removes them from the scene with it.
        Engine.Set(circle.GetComponent<Circle>(), "colliders", colours.Select(c => Solid(c, circle.transform)).ToArray());

        GameObject player = Make("Player", null, typeof(PlayerController), typeof(Rigidbody2D), typeof(Animator), typeof(Collider2D));
        player.tag = "Player";
        Engine.Set(player.GetComponent<PlayerController>(), "m_Color", "Green");
        // The player is filled in and then taken out of the scene as a template. The same object
        // is handed to the controller as playerPrefab, and a copy is placed in the scene further
        // down.
        Engine.Prefab(player);

        GameController gc = Make("GameController", null, typeof(GameController)).GetComponent<GameController>();
        // Engine.Prefab returns its argument, so the circle is both removed from the scene and
        // stored in one step.
        Engine.Set(gc, "circlePrefab", Engine.Prefab(circle));
        Engine.Set(gc, "changePropPrefab", Prop("ChangeProp", typeof(ChangeProp), typeof(Animator)));
        Engine.Set(gc, "rewardPropPrefab", Prop("Star", typeof(RewardProp), typeof(SpriteRenderer)));
        Engine.Set(gc, "skyPrefab", Engine.Prefab(new GameObject("Sky")));
        Engine.Set(gc, "playerPrefab", player);
        Engine.Set(gc, "effPrefab", Engine.Prefab(Make("Egg", null, typeof(Egg))));
        Transform pos = Make("CirclePos", null).transform;
        // The transform given to the controller as pos sits at height 8. The tests expect the
        // first ring there.
        pos.position = new Vector3(0, 8, 0);
        Engine.Set(gc, "pos", pos);
        Engine.Set(gc, "bgStartTrans", Make("SkyPos", null).transform);
        Engine.Set(gc, "propTrans", Make("Props", null).transform);
        // Instantiate adds the copy and its children to Engine.objects. This makes it the one
        // object FindWithTag("Player") finds.
        Object.Instantiate(player).transform.position = new Vector3(0, -2.5f, 0);

        GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(CameraFlw));
        cam.tag = "MainCamera";
        // The border is a child of the camera, so moving the camera's transform carries the border
        // with it.
        cam.GetComponent<CameraFlw>().m_Collider = Solid("Border", cam.transform);
        Camera view = cam.GetComponent<Camera>();
        view.orthographicSize = 8;
        // With an orthographic size of 8, 960 pixels span 16 world units: one pixel is 1/60 of a
        // unit in ScreenToWorldPoint.
        view.pixelWidth = 540;
        view.pixelHeight = 960;
        cam.transform.position = new Vector3(0, 10, -10);

        GameObject audio = Make("AudioController", null, typeof(AudioController));
        string[] sounds = { "jump", "pickup", "crash", "replay", "fall" };
        // Array index follows the names: 0 jump, 1 pickup, 2 crash, 3 replay, 4 fall.
        Engine.Set(audio.GetComponent<AudioController>(), "audioSources", sounds.Select(s => Make(s, audio.transform, typeof(AudioSource)).GetComponent<AudioSource>()).ToArray());

        UiController uc = Make("UiController", null, typeof(UiController)).GetComponent<UiController>();
        // The final-score labels and two buttons hang under this panel. While it is inactive, Find
        // misses them and the frame loop runs none of their scripts.
        GameObject panel = Make("OverPanel", uc.transform);
        Engine.Set(uc, "overPnl", panel);
        Engine.Set(uc, "rewardPropTxt", Label("Score", uc.transform, "0", 900));
        Engine.Set(uc, "nowTxt", Label("Now", panel.transform, "0", 600));
        Engine.Set(uc, "maxTxt", Label("Best", panel.transform, "0", 500));
        Button("AgainGame", panel.transform, 400);
        Button("BackToMenu", panel.transform, 250);
        // The panel is hidden only after everything under it is built and wired.
        panel.SetActive(false);
        Engine.Set(gc, "uc", uc);

        Make("Exit", null, typeof(ReturnKeyToExit));
    }

    static GameObject Make(string name, Transform parent, params System.Type[] types)
    {
        var go = new GameObject(name);
        // Going through the parent setter registers the object in its parent's children, which
        // position changes and Prefab rely on.
        go.transform.parent = parent;
        foreach (System.Type type in types)
        {
            go.AddComponent(type);
        }
        return go;
    }

    // A solid collider on layer 8, tagged as named: a ring segment or the camera's border.
    static Collider2D Solid(string tag, Transform parent)
    {
        GameObject go = Make(tag, parent, typeof(Collider2D));
        go.tag = tag;
        go.layer = 8;
        return go.GetComponent<Collider2D>();
    }

    // A prop prefab: a trigger with an animated child.
    static GameObject Prop(string name, params System.Type[] types)
    {
        GameObject prop = Make(name, null, types);
        // A trigger makes Engine.Touch send OnTriggerEnter2D to both sides instead of a collision.
        prop.AddComponent<Collider2D>().isTrigger = true;
        Make("Animation", prop.transform, typeof(Animator));
        return Engine.Prefab(prop);
    }

    // A UI text placed in screen pixels.
    static Text Label(string name, Transform parent, string text, float y, params System.Type[] types)
    {
        Text label = Make(name, parent, types).AddComponent<Text>();
        label.text = text;
        // x 270 is the middle of the 540-pixel width set on the game camera.
        label.transform.position = new Vector3(270, y, 0);
        return label;
    }

    // A button named after the Btn method that its click calls.
    static void Button(string name, Transform parent, float y)
    {
        // The button's label reads its own name, and Text is added after the listed components.
        Text label = Label(name, parent, name, y, typeof(Btn), typeof(Image), typeof(ButtonPress));
        // The ButtonPress refers to the label on its own object.
        Engine.Set(label.GetComponent<ButtonPress>(), "m_Text", label);
    }
}
