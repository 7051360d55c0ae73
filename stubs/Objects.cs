// Stand-in for the Unity engine: objects, game objects, components, the transform hierarchy and
// behaviours.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal int id = ++count;
        internal bool destroyed;
        public string name;

        static bool Alive(Object o) => !(o is null) && !o.destroyed;

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        internal Object Copy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++count;
            return copy;
        }

        /// <summary>
        /// Copies a game object with its children and components; references inside the copy
        /// point into the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // A component passed as original gives null here, and CopyTree then throws a
            // NullReferenceException; Unity instead copies the component's whole game object and
            // returns the copied component.
            GameObject source = original as GameObject;
            var map = new Dictionary<Object, Object>();
            CopyTree(source, map);
            foreach (Object copy in map.Values)
            {
                for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(copy) is Object value && map.TryGetValue(value, out Object mapped))
                        {
                            field.SetValue(copy, mapped);
                        }
                    }
                }
            }
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.parentT = null;
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            Engine.roots.Add(root);
            if (root.activeInHierarchy)
            {
                Engine.Awaken(root);
            }
            return root as T;
        }

        static void CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = (GameObject)source.Copy();
            map[source] = copy;
            copy.components = source.components.Select(c => (Component)(map[c] = c.Copy())).ToList();
            foreach (Behaviour b in copy.components.OfType<Behaviour>())
            {
                b.awoken = b.started = false;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map);
            }
            ((Transform)map[source.transform]).children = source.transform.children.Select(c => (Transform)map[c]).ToList();
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
    }

    public sealed class GameObject : Object
    {
        public int layer;
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.roots.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Engine.Awaken(this);
            }
        }

        /// <summary>
        /// Adding a behaviour here calls nothing, whereas Unity runs its Awake and OnEnable at once
        /// when the game object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Looks among active objects.
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

        internal IEnumerable<GameObject> Tree() => transform.children.ToList().SelectMany(c => c.gameObject.Tree()).Prepend(this);
    }

    /// <summary>
    /// In this stub a component has its own name field, unset unless assigned, whereas in Unity a
    /// component's name is its game object's name.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.rotation * localPosition + parentT.position;
            set => localPosition = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (parentT is null) Engine.roots.Remove(gameObject); else parentT.children.Remove(this);
                parentT = value;
                if (value is null) Engine.roots.Add(gameObject); else value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude > 0)
            {
                rotation = Quaternion.LookRotation(d);
            }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub: changing it runs no OnEnable or OnDisable, which Unity
        /// calls.
        /// </summary>
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);
    }
}
