// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName = "";
        public virtual string name { get => objName; set => objName = value; }

        // A destroyed object equals null and converts to false, as in Unity.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";
        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);
        /// <summary>
        /// Does nothing here; Unity moves the object to a scene that survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal bool active = true;
        /// <summary>
        /// Every object gets a RectTransform here, even those Unity would give a plain Transform,
        /// so a cast of transform to RectTransform always succeeds.
        /// </summary>
        [NonSerialized] internal Transform tr = new RectTransform();
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr.go = this;
            comps.Add(tr);
            Engine.all.Add(this);
            Engine.roots.Add(this);
        }
        public Transform transform => tr;
        public bool activeSelf => active && !destroyed;
        public bool activeInHierarchy => activeSelf && (tr.par == null || tr.par.go.activeInHierarchy);
        /// <summary>
        /// Any string compares here, and a tag that is not defined is simply unequal; Unity reports
        /// an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string t) => tag == t;
        public void SetActive(bool value)
        {
            if (destroyed || active == value) return;
            active = value;
            Engine.Refresh(this);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.Refresh(this);
            return c;
        }
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();
        internal IEnumerable<GameObject> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in tr.children.ToArray()) foreach (var g in ch.go.Tree(inactive)) yield return g;
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.par) foreach (var c in t.go.comps) if (c is T r) return r;
            return default;
        }
        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, options, false);
        public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, options, true);
        // By name (or "A/B" path) among active objects.
        public static GameObject Find(string name) =>
            name.Contains('/') ? Engine.Find(name.TrimStart('/')) is GameObject g && g.activeInHierarchy ? g : null
            : Engine.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, options);
    }

    // World values are the parent's plus the local ones (no scale or rotation applied to positions).
    public class Transform : Component
    {
        [NonSerialized] internal Transform par;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Vector3 euler;

        public Transform parent { get => par; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 position
        {
            get => par == null ? localPosition : par.position + localPosition;
            set => localPosition = par == null ? value : value - par.position;
        }
        public Vector3 localEulerAngles { get => euler; set => euler = Quaternion.Norm(value); }
        public Vector3 eulerAngles
        {
            get => Quaternion.Norm(par == null ? euler : par.eulerAngles + euler);
            set => localEulerAngles = par == null ? value : value - par.eulerAngles;
        }
        public Quaternion rotation { get => Quaternion.Euler(eulerAngles); set => eulerAngles = value.eulerAngles; }
        /// <summary>
        /// Adds axis * angle to the Euler angles, which matches Unity's quaternion rotation only
        /// when the object turns around a single axis such as z.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => localEulerAngles = euler + axis * angle;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == par || go.destroyed) return;
            for (var t = p; t != null; t = t.par) if (t == this) return;
            Vector3 pos = position, rot = eulerAngles;
            if (par != null) par.children.Remove(this); else Engine.roots.Remove(go);
            par = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(go);
            if (worldPositionStays) { position = pos; eulerAngles = rot; }
            Engine.Refresh(go);
        }
        public void SetSiblingIndex(int index)
        {
            if (par == null) { Engine.roots.Remove(go); Engine.roots.Insert(Math.Clamp(index, 0, Engine.roots.Count), go); return; }
            par.children.Remove(this);
            par.children.Insert(Math.Clamp(index, 0, par.children.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        // "a/b" by child names, inactive children included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/')) if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        internal void CopyFrom(Transform o)
        {
            localPosition = o.localPosition; localScale = o.localScale; euler = o.euler;
            if (this is RectTransform r && o is RectTransform ro) r.sizeDelta = ro.sizeDelta;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            // Equals localPosition, as if anchors and pivot all sat at the parent's center; in
            // Unity the two differ whenever they don't.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        /// <summary>
        /// The pivot is always the center here, so a sizeDelta of (100, 40) gives x -50, y -20,
        /// width 100, height 40; in Unity the pivot and anchors move this rect.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        bool on = true;
        // Engine bookkeeping: Awake done, OnEnable in effect, Start done / queued, object was active.
        [NonSerialized] internal bool awoken, onEnabled, started, startQueued, live;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; if (go != null) Engine.Refresh(go); }
        }
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double until;
        internal Coroutine wait;
        internal int frame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> routines = new List<Coroutine>();
        public static void print(object message) => Debug.Log(message);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void StopAllCoroutines() { foreach (var c in routines) c.done = true; routines.Clear(); }
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Inv { owner = this, method = methodName, due = Engine.time + time, frame = Engine.frame });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }
}
