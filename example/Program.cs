// The start: plays Unity's host role. It loads scene 0, turns each typed command into frames, input
// or contacts, and prints one line of state after it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Main runs until Application.Quit sets Engine.quit or standard input ends, and prints one reply
/// per command line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    public static void Start()
    {
        // Engine.Load calls these builders by index, so SceneManager.LoadScene(0) rebuilds the
        // menu and LoadScene(1) rebuilds the game.
        Engine.scenes = new Action[] { Scenes.Menu, Scenes.Game };
        // Start is called again after a quit, as the tests do, so the flag is reset before scene 0
        // loads.
        Engine.quit = false;
        Engine.Load(0);
    }

    // Runs one command and returns the state line, or says what was not understood.
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The rest of the line is rejoined with single spaces: "touch  ring   Red" gives arg "ring
        // Red".
        string arg = string.Join(" ", words.Skip(1));
        switch (words.FirstOrDefault())
        {
            case "click":
                Input.mouseDown = true;
                Engine.Frame();
                break;
            case "esc":
                Input.key = KeyCode.Escape;
                Engine.Frame();
                break;
            // The frame count is seconds divided by the frame time, rounded. At 1/60 s a frame,
            // "wait 0.5" runs 30 frames and "wait 0.1" runs 6. Text that is not a number fails the
            // guard and falls through to the unknown-command reply.
            case "wait" when float.TryParse(arg, out float seconds):
                for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
                {
                    Engine.Frame();
                }
                break;
            case "press":
                // A button whose image is off takes no click.
                GameObject button = GameObject.Find(arg);
                // GameObject.Find skips inactive objects. A button under a hidden panel therefore
                // gives "no button", as does a found object without a Btn.
                if (button?.GetComponent<Btn>() == null || !button.GetComponent<Image>().enabled)
                {
                    return "no button " + arg;
                }
                Press(button);
                break;
            case "touch":
                GameObject player = GameObject.FindWithTag("Player");
                // The player's height picks the nearest target. Without a player there is nothing
                // to measure from.
                Collider2D target = player == null ? null : Target(arg, player.transform.position.y);
                if (target == null)
                {
                    return player == null ? "no player" : "nothing to touch: " + arg;
                }
                // Engine.Touch starts any behaviour that has not started yet, then delivers the
                // messages. The frame after it lets scripts react in Update.
                Engine.Touch(player.GetComponent<Collider2D>(), target);
                Engine.Frame();
                break;
            default:
                return "unknown command: " + line;
        }
        return State();
    }

    // Pointer down, a frame with the mouse down over the button, its click, pointer up, and a frame.
    static void Press(GameObject button)
    {
        ButtonPress press = button.GetComponent<ButtonPress>();
        press.OnPointerDown(new PointerEventData());
        // Setting overUI makes EventSystem.current.IsPointerOverGameObject true for this frame, so
        // the game can tell the press from a click on the field. The frame then clears both flags.
        Input.mouseDown = Input.overUI = true;
        Engine.Frame();
        // The Btn method is looked up by the button's name among public instance methods and
        // invoked with no arguments. Every button name must therefore match a parameterless public
        // Btn method.
        typeof(Btn).GetMethod(button.name).Invoke(button.GetComponent<Btn>(), null);
        press.OnPointerUp(new PointerEventData());
        Engine.Frame();
    }

    // The collider that the player touches: the nearest live star or colour pickup, a segment of
    // the nearest ring, or the camera's border.
    static Collider2D Target(string what, float y)
    {
        string[] words = what.Split(' ');
        switch (words[0])
        {
            case "star":
                // Destroyed components leave their object's list, so an object whose collider is
                // gone is passed over in favour of the next nearest.
                return LiveCollider<RewardProp>(y);
            case "pickup":
                return LiveCollider<ChangeProp>(y);
            case "ring" when words.Length == 2:
                // Takes the nearest ring, then its segment tagged with the second word; "ring Red"
                // gives the red segment. With no ring, the null-conditional yields null.
                return ByDistance<Circle>(y).FirstOrDefault()?.GetComponent<Circle>().Colliders.FirstOrDefault(c => c.tag == words[1]);
            // "border" with any extra word falls through to null and gives "nothing to touch".
            case "border" when words.Length == 1:
                return Camera.main.GetComponent<CameraFlw>().m_Collider;
        }
        return null;
    }

    static IEnumerable<GameObject> ByDistance<T>(float y)
    {
        // Engine.objects holds only scene objects, since prefabs were removed from it. OrderBy is
        // stable, so ties keep creation order.
        return Engine.objects.Where(g => g.GetComponent<T>() != null).OrderBy(g => Math.Abs(g.transform.position.y - y));
    }

    static Collider2D LiveCollider<T>(float y)
    {
        return ByDistance<T>(y).Select(g => g.GetComponent<Collider2D>()).FirstOrDefault(c => c != null);
    }

    static GameObject Named(string name)
    {
        // First throws when no object has the name. State only calls this in scene 1, where
        // Scenes.Game made all four names.
        return Engine.objects.First(g => g.name == name);
    }

    public static string State()
    {
        string state = $"scene {Engine.scene} | t {Time.time:0.00}";
        if (Engine.scene == 0)
        {
            return state + " | menu";
        }
        // The egg nearest to height 0 stands in for the player while no player exists.
        GameObject player = GameObject.FindWithTag("Player"), egg = ByDistance<Egg>(0).FirstOrDefault();
        // The reference height falls back from player to egg to camera, and the ring and pickup
        // lookups below use it.
        float cameraY = Camera.main.transform.position.y, y = (player ?? egg)?.transform.position.y ?? cameraY;
        if (player != null)
        {
            state += $" | player y {y:0.00} v {player.GetComponent<Rigidbody2D>().velocity.y:0.00} {player.GetComponent<PlayerController>().M_Color}";
        }
        else
        {
            state += egg != null ? $" | egg y {y:0.00}" : " | no player";
        }
        state += " | score " + Named("Score").GetComponent<Text>().text;
        Text now = Named("Now").GetComponent<Text>();
        // Any colour other than exactly red is reported as "grey".
        state += Named("OverPanel").activeSelf ? $" | panel: now {now.text} {(now.color == Color.red ? "red" : "grey")}, best {Named("Best").GetComponent<Text>().text}" : " | no panel";
        GameObject ring = ByDistance<Circle>(y).FirstOrDefault(), pickup = ByDistance<ChangeProp>(y).FirstOrDefault();
        state += $" | rings {ByDistance<Circle>(y).Count()}";
        if (ring != null)
        {
            state += $", nearest at {ring.transform.position.y:0.00} solid " + string.Join(" ", ring.GetComponent<Circle>().Colliders.Where(c => c.enabled).Select(c => c.tag));
        }
        if (pickup != null)
        {
            // ColorInt indexes Scenes.colours. A parameter never set reads 0, which is Green.
            state += " | pickup " + Scenes.colours[pickup.GetComponent<Animator>().GetInteger("ColorInt")];
        }
        return state + $" | props {Named("Props").transform.childCount} | sky {Engine.objects.Count(g => g.name == "Sky")} | camera {cameraY:0.00}";
    }
}
