// Stand-in for the Unity engine: the frame loop, scenes, contacts, time, input, random numbers and
// saved preferences, as far as the game's scripts and its host use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // What the host calls: scene builders by index, frames and contacts.
    public static class Engine
    {
        public static Action[] scenes;
        public static int scene;
        public static bool quit;
        public static List<GameObject> objects = new List<GameObject>();
        internal static int? load;
        internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static int frames;

        public static void Load(int index)
        {
            objects.ToList().ForEach(g => g.Kill());
            routines.Clear();
            destroys.Clear();
            load = null;
            scene = index;
            scenes[index]();
        }

        public static void Frame()
        {
            Time.time = ++frames * Time.deltaTime;
            List<Behaviour> live = StartAll();
            live.ForEach(b => Call(b, "Update"));
            live.ForEach(b => Call(b, "LateUpdate"));
            foreach (var r in routines.ToList())
            {
                if (r.owner == null || Due(r.at))
                {
                    routines.Remove(r);
                    if (r.owner != null)
                    {
                        Resume(r.owner, r.routine);
                    }
                }
            }
            foreach (GameObject g in objects.Where(g => g.activeInHierarchy).ToList())
            {
                Rigidbody2D body = g.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    body.velocity += new Vector2(0, -9.81f * body.gravityScale * Time.deltaTime);
                    g.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                }
            }
            foreach (var d in destroys.Where(d => Due(d.at)).ToList())
            {
                destroys.Remove(d);
                if (!(d.obj is null))
                {
                    d.obj.Kill();
                }
            }
            if (load != null)
            {
                Load(load.Value);
            }
            Input.mouseDown = Input.overUI = false;
            Input.key = KeyCode.None;
        }

        // Whether a time booked for now or earlier has come, allowing for float rounding.
        static bool Due(float at)
        {
            return at <= Time.time + 1e-4f;
        }

        // Each active, enabled behaviour gets Start once, before its first Update or contact.
        static List<Behaviour> StartAll()
        {
            List<Behaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabled).ToList();
            foreach (Behaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            return live;
        }

        // The two colliders touch: trigger or collision messages go to the scripts of both sides.
        public static void Touch(Collider2D a, Collider2D b)
        {
            StartAll();
            if (a == null || b == null || !a.enabled || !b.enabled)
            {
                return;
            }
            bool trigger = a.isTrigger || b.isTrigger;
            Send(a, trigger ? b : new Collision2D { collider = b });
            Send(b, trigger ? a : new Collision2D { collider = a });
        }

        static void Send(Collider2D to, object arg)
        {
            string message = arg is Collision2D ? "OnCollisionEnter2D" : "OnTriggerEnter2D";
            to.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Call(m, message, arg));
        }

        // Takes a GameObject and its children out of the scene, to be a prefab.
        public static GameObject Prefab(GameObject go)
        {
            objects.Remove(go);
            go.transform.children.ForEach(c => Prefab(c.gameObject));
            return go;
        }

        // Sets a [SerializeField] field by name, as a scene file would.
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        internal static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
        }

        // Runs the coroutine to its next yield and books when it goes on.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float wait = routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime;
                routines.Add((owner, routine, Time.time + wait));
            }
        }
    }

    public static class Time
    {
        public static float deltaTime = 1f / 60;
        public static float time;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    // The host sets what goes down in the next frame; the frame clears it.
    public static class Input
    {
        public static bool mouseDown, overUI;
        public static KeyCode key;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetKeyDown(KeyCode code)
        {
            return key == code;
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    // Kept as key=value lines in a plain file in the working directory.
    public static class PlayerPrefs
    {
        public const string path = "PlayerPrefs.txt";

        static Dictionary<string, string> Read()
        {
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Read().TryGetValue(key, out string value) ? int.Parse(value) : 0;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }

    public static class Mathf
    {
        // No exception when min > max: below min gives min, else above max gives max.
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }

    public record WaitForSeconds(float seconds);

    public class SerializeField : Attribute
    {
    }
}
