// Stand-in for the Unity engine: objects, components and the scene graph, as far as the game's
// scripts and its host use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // Copies the hierarchy into the scene; public and [SerializeField] fields are copied, and
        // references into the copied hierarchy point into the copy.
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        {
                            f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject Copy(GameObject go, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(go.name) { tag = go.tag, layer = go.layer, activeSelf = go.activeSelf };
            copy.transform.position = go.transform.position;
            copy.transform.eulerAngles = go.transform.eulerAngles;
            copy.transform.parent = parent;
            map[go] = copy;
            map[go.transform] = copy.transform;
            foreach (Component c in go.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in go.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
            {
                return copy;
            }
            if (value is Object[] array)
            {
                var copies = (Object[])array.Clone();
                for (int i = 0; i < copies.Length; i++)
                {
                    copies[i] = (Object)Remap(copies[i], map);
                }
                return copies;
            }
            return value;
        }

        // Takes effect at the end of the frame in which t seconds have passed.
        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroys.Add((obj, Time.time + t));
        }

        internal virtual void Kill()
        {
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal override void Kill()
        {
            base.Kill();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Later(methodName, time));
        }

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// Any tag string is accepted and simply matched. An unknown tag gives null in this stub,
        /// unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// No Awake is called here, unlike Unity, where adding a script to an active object runs
        /// its Awake at once.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Only the flag changes. Unity would also call OnDisable or OnEnable on the object's
        /// scripts, and this stub calls neither.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        internal override void Kill()
        {
            base.Kill();
            components.ForEach(c => c.destroyed = true);
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Kill();
            }
            transform.parent = null;
            Engine.objects.Remove(this);
        }
    }

    // Positions are world positions; moving a transform moves its children with it.
    public class Transform : Component
    {
        Vector3 pos;
        Transform up;
        internal List<Transform> children = new List<Transform>();
        public Vector3 eulerAngles;

        public Vector3 position
        {
            get { return pos; }
            set
            {
                Vector3 move = value - pos;
                pos = value;
                children.ForEach(c => c.position += move);
            }
        }

        public Transform parent
        {
            get { return up; }
            set
            {
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        /// <summary>
        /// Only the stored angles change: children are not turned, and the angles never wrap into
        /// 0–360. In Unity, children rotate with their parent and eulerAngles is read back from a
        /// rotation.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            eulerAngles += eulers;
        }
    }
}
