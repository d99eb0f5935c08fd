// Stand-in for the Unity engine: objects, components, transforms and behaviours, written from what
// the game's scripts call. The player loop that runs them is in Engine.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Copies the object with its children and components; references that lead inside
        /// the original lead to the matching part of the copy.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            GameObject clone = original.CloneInto(null, map);
            foreach (Component part in map.Values.OfType<Component>().ToList())
                Engine.Remap(part, map);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Refresh(clone);
            return clone;
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            foreach (GameObject g in target.Tree())
                g.scene = Engine.Kept;
        }

        internal object Copy() => MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal string scene;
        internal bool active = true, destroyed;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            scene = Engine.scene;
            Engine.live.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool Live => scene != null && !destroyed;

        public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag with no active match gives null. This stub keeps no tag list, so unlike Unity it
        /// never throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects().Where(g => g.tag == tag).ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T part = new T { gameObject = this };
            components.Add(part);
            Engine.Refresh(this);
            return part;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Calls the named method on every behaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no behaviour answers is dropped silently, unlike Unity's default,
            // which logs an error for a missing receiver.
            object[] args = value == null ? new object[0] : new[] { value };
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, args);
        }

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(t => t.gameObject.Tree()));

        internal GameObject CloneInto(Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { tag = tag, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component part in components.Where(c => c != transform))
            {
                var twin = (Component) part.Copy();
                twin.gameObject = copy;
                if (twin is MonoBehaviour b) b.awoken = b.started = b.enabledNow = false;
                copy.components.Add(twin);
                map[part] = twin;
            }
            foreach (Transform child in transform.children.ToList())
                child.gameObject.CloneInto(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform up;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => up;
            set
            {
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // World position here is just the sum of local positions up the chain; Unity also
            // applies the parents' rotation and scale.
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started, enabledNow;

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Engine.time + time });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == this);

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
    }
}
