// Stand-in for the Unity engine: vectors, colours, components, UI, events and scene loading, as far
// as the game's scripts and its host use them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 up => new Vector2(0, 1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => Vector3.Lerp(a, b, t);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    /// <summary>
    /// Colours carry no alpha here, unlike Unity's Color, which has a fourth component a.
    /// </summary>
    public record struct Color(float r, float g, float b)
    {
        public static Color red => new Color(1, 0, 0);

        public static Color black => new Color(0, 0, 0);

        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
    }

    // Orthographic: the host sets the size in world units and the screen in pixels.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth, pixelHeight;

        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            return transform.position + new Vector3((position.x - pixelWidth / 2f) * unit, (position.y - pixelHeight / 2f) * unit, position.z);
        }
    }

    // Keeps its parameters; the state's normalized time counts from the last change, over a 1 s clip.
    public class Animator : Behaviour
    {
        Dictionary<string, object> values = new Dictionary<string, object>();
        float time;

        void Update()
        {
            time += Time.deltaTime;
        }

        void Set(string name, object value)
        {
            if (!values.TryGetValue(name, out object old) || !old.Equals(value))
            {
                time = 0;
            }
            values[name] = value;
        }

        public void SetInteger(string name, int value) => Set(name, value);

        public void SetBool(string name, bool value) => Set(name, value);

        public void SetFloat(string name, float value) => Set(name, value);

        public void SetTrigger(string name) => Set(name, true);

        public int GetInteger(string name) => values.TryGetValue(name, out object value) ? (int)value : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = time };
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public class SpriteRenderer : Behaviour
    {
    }

    // Prints a line naming the source, so a user sees which sound plays.
    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + gameObject.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("sound stops: " + gameObject.name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color;
    }

    public class Image : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }

    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        /// <summary>
        /// Returns the flag the host sets. Unity's version tests for a UI object under the pointer.
        /// </summary>
        public bool IsPointerOverGameObject() => Input.overUI;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.load = sceneBuildIndex;
        }
    }
}
