// Stand-in for the Unity engine's object model (not Unity): objects, game objects, components,
// behaviours and 2D transforms, only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        [NonSerialized] internal bool destroyed;

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (!a && !b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies the whole hierarchy; references inside the copy point at the copy.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Copy(original, null, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) Engine.CopyFields(from, (Component)pair.Value, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The clone is always switched on here, while Unity's clone keeps the original's
            // active state, so an inactive original gives an inactive copy there.
            copy.SetActive(true);
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((obj, Engine.now + t));

        public static void DontDestroyOnLoad(Object target)
        {
            // Unity keeps only root objects and warns for a child; this stub climbs to the root
            // and marks it, so a child keeps its whole tree.
            Transform t = ((target as Component)?.gameObject ?? (GameObject)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, dontDestroy;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A RectTransform among the types replaces the Transform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type t in types)
                if (t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy && !Engine.building) Engine.Awake(this);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (activeInHierarchy && !Engine.building) Engine.Awake(this);
            return c;
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way up are searched too, while Unity's default
            // GetComponentInParent returns only components on active objects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public bool CompareTag(string value) => tag == value;
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag gives an empty array here, and FindWithTag gives null, while Unity
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag => go.tag;
        public bool CompareTag(string value) => go.tag == value;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        /// <summary>Runs to the first yield at once; the rest runs in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    /// <summary>2D: one angle about z. A child's world position is its parent's plus the parent's
    /// rotation of its local one.</summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal float angle;

        float worldAngle => angle + (parentT == null ? 0 : parentT.worldAngle);

        static Vector3 Rot(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
        }

        public Vector3 position
        {
            // The parent's scale plays no part here, while Unity scales a child's local position
            // by its parents' scales.
            get => parentT == null ? localPosition : parentT.position + Rot(localPosition, parentT.worldAngle);
            set => localPosition = parentT == null ? value : Rot(value - parentT.position, -parentT.worldAngle);
        }

        public Quaternion rotation
        {
            get => new Quaternion(worldAngle);
            set => angle += value.angle - worldAngle;
        }

        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, ((worldAngle % 360) + 360) % 360);
            set => rotation = new Quaternion(value.z);
        }

        public Vector3 localEulerAngles
        {
            get => new Vector3(0, 0, ((angle % 360) + 360) % 360);
            set => angle = value.z;
        }

        public Vector3 up
        {
            get
            {
                double r = worldAngle * Math.PI / 180;
                return new Vector3((float)-Math.Sin(r), (float)Math.Cos(r), 0);
            }
            set => rotation = new Quaternion((float)(Math.Atan2(-value.x, value.y) * 180 / Math.PI));
        }

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 p = position;
                float a = worldAngle;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = new Quaternion(a);
            }
        }

        /// <summary>
        /// x and y are ignored here; in Unity they turn the object about its own x and y axes.
        /// </summary>
        public void Rotate(float x, float y, float z) => angle += z;
    }

    public class RectTransform : Transform
    {
    }
}
