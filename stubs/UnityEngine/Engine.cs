// Stand-in for the Unity engine: the player loop (messages, coroutines, Invoke, Destroy, Instantiate) and the host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Time moves by exactly this much per Step, not by real time, so after 30 Steps time is
        /// about 1 second.
        /// </summary>
        public const float FrameTime = 1f / 30;
        public static bool PrintLogs = true;

        internal class Inv { public MonoBehaviour owner; public string method; public double due; public int frame; }
        internal static List<GameObject> roots = new List<GameObject>(), all = new List<GameObject>();
        internal static List<Inv> invokes = new List<Inv>();
        static List<Coroutine> routines = new List<Coroutine>();
        static List<Object> destroyQueue = new List<Object>();
        static List<Behaviour> pendingStarts = new List<Behaviour>();
        static Dictionary<(string, int), Dictionary<Type, MethodInfo>> methods = new Dictionary<(string, int), Dictionary<Type, MethodInfo>>();
        static bool loaded;
        static int suspend;
        internal static int frame;
        internal static double time;
        internal static string guiLabel;
        internal static bool guiHit;
        const BindingFlags Any = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic;

        public static IEnumerable<GameObject> Roots => roots.ToArray();

        public static void Reset(string persistentDataPath)
        {
            loaded = false;
            foreach (var g in roots.ToArray()) DestroyNow(g);
            roots.Clear(); all.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingStarts.Clear();
            frame = 0; time = 0; suspend = 0;
            Input.nextPos = Input.pos = Vector2.zero;
            Input.nextDown = Input.down = false;
            Safe(() => DG.Tweening.DOTween.KillAll());
            Safe(() => Lean.Pool.LeanPool.Reset());
            Screen.SetResolution(1080, 1920, true);
            Application.path = persistentDataPath;
            PlayerPrefs.Load();
        }

        public static void Start()
        {
            loaded = true;
            foreach (var g in roots.ToArray()) Refresh(g);
            var own = typeof(Engine).Assembly;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic || a != own && !a.GetReferencedAssemblies().Any(n => n.Name == own.GetName().Name)) continue;
                // Every such method runs once, after the roots' Awake and OnEnable, whatever load
                // type its attribute names; Unity runs BeforeSceneLoad methods before Awake.
                foreach (var m in a.GetTypes().SelectMany(t => t.GetMethods(Any | BindingFlags.Static)))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) && m.GetParameters().Length == 0) Safe(() => m.Invoke(null, null));
            }
        }

        public static void Step()
        {
            frame++;
            time = frame * (double)FrameTime;
            Input.down = Input.nextDown; Input.pos = Input.nextPos;
            while (pendingStarts.Count > 0)
            {
                var list = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var b in list)
                {
                    b.startQueued = false;
                    if (b.destroyed || b.started || !b.onEnabled) continue;
                    b.started = true;
                    Call(b, "Start", true);
                }
            }
            Broadcast("Update", true);
            foreach (var c in routines.ToArray())
            {
                if (c.done || c.frame == frame) continue;
                if (!c.owner || !c.owner.go.activeInHierarchy) c.done = true;
                else if (time + 1e-4 >= c.until && (c.wait == null || c.wait.done)) Advance(c);
            }
            foreach (var c in routines.Where(c => c.done).ToArray()) { routines.Remove(c); c.owner.routines.Remove(c); }
            foreach (var i in invokes.ToArray())
            {
                if (i.frame == frame || time + 1e-4 < i.due) continue;
                invokes.Remove(i);
                if (!i.owner) continue;
                var m = Method(i.owner.GetType(), i.method, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
                else Safe(() => m.Invoke(i.owner, null));
            }
            Safe(() => DG.Tweening.DOTween.Update(Time.deltaTime));
            Broadcast("LateUpdate", true);
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3); n > 0; n--) Step();
        }

        // Pointer events go to the first object up the parent chain with an active, enabled handler.
        public static GameObject Click(GameObject target)
        {
            if (!target || !target.activeInHierarchy) return null;
            Press(target);
            Release(target);
            // OnPointerClick goes to the first click handler up the chain whatever received the
            // press and release; Unity clicks only when press and release reach the same object.
            return Dispatch<IPointerClickHandler>(target, (h, d) => h.OnPointerClick(d), Vector2.zero);
        }
        public static GameObject Press(GameObject target) => Dispatch<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d), Vector2.zero);
        public static GameObject Release(GameObject target) => Dispatch<IPointerUpHandler>(target, (h, d) => h.OnPointerUp(d), Vector2.zero);
        /// <summary>
        /// Only OnDrag is sent: there are no begin or end drag events and no drag threshold, unlike
        /// Unity's EventSystem.
        /// </summary>
        public static GameObject Drag(GameObject target, Vector2 delta) => Dispatch<IDragHandler>(target, (h, d) => h.OnDrag(d), delta);

        static GameObject Dispatch<T>(GameObject target, Action<T, PointerEventData> act, Vector2 delta)
        {
            if (!target || !target.activeInHierarchy) return null;
            // The target is given rather than found by a raycast, and position is its world
            // position, not a screen point.
            var d = new PointerEventData { position = target.transform.position, delta = delta };
            for (var t = target.tr; t != null; t = t.par)
            {
                var hs = t.go.comps.Where(c => c is T && !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToArray();
                if (hs.Length == 0) continue;
                foreach (var h in hs) Safe(() => act((T)(object)h, d));
                return t.go;
            }
            return null;
        }

        public static void SetMouse(Vector2 screenPosition, bool pressed) { Input.nextPos = screenPosition; Input.nextDown = pressed; }
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", false, paused);
        public static void Quit() { Broadcast("OnApplicationQuit", false); PlayerPrefs.Save(); }

        public static bool PressGUI(string label)
        {
            guiLabel = label; guiHit = false;
            try { Broadcast("OnGUI", false); } finally { guiLabel = null; }
            return guiHit;
        }

        // "Root/Child/Grandchild" by names, inactive objects included.
        public static GameObject Find(string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            foreach (var r in roots.ToArray().Where(r => r.name == parts[0]))
            {
                var t = parts.Length == 1 ? r.tr : r.tr.Find(parts[1]);
                if (t != null) return t.go;
            }
            return null;
        }

        // ---- messages ----
        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        // The most derived method of that name and parameter count, any accessibility (cached per type).
        internal static MethodInfo Method(Type type, string name, int args) => Method(Table(name, args), type, name, args);
        static Dictionary<Type, MethodInfo> Table(string name, int args)
        {
            if (!methods.TryGetValue((name, args), out var d)) methods[(name, args)] = d = new Dictionary<Type, MethodInfo>();
            return d;
        }
        static MethodInfo Method(Dictionary<Type, MethodInfo> table, Type type, string name, int args)
        {
            if (!table.TryGetValue(type, out var m))
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(Any | BindingFlags.Instance).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == args);
            return table[type] = m;
        }

        static void Call(Behaviour b, string name, bool coroutine = false, params object[] args)
        {
            var m = Method(b.GetType(), name, args.Length);
            if (m != null) Safe(() => { if (m.Invoke(b, args) is IEnumerator e && coroutine) StartRoutine((MonoBehaviour)b, e); });
        }

        static void Broadcast(string name, bool startedOnly, params object[] args)
        {
            var table = Table(name, args.Length);
            foreach (var g in all.ToArray())
                foreach (var c in g.comps.ToArray())
                    if (c is Behaviour b && b.onEnabled && !b.destroyed && (b.started || !startedOnly)
                        && Method(table, b.GetType(), name, args.Length) is MethodInfo m) Safe(() => m.Invoke(b, args));
        }

        // Brings Awake/OnEnable/OnDisable up to date with the object's state (nothing while loading).
        internal static void Refresh(GameObject g)
        {
            if (!loaded || suspend > 0 || g.destroyed) return;
            foreach (var c in g.comps.ToArray())
            {
                if (!(c is Behaviour b) || b.destroyed || b.go != g) continue;
                if (g.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (g.activeInHierarchy) b.live = true;
                bool en = g.activeInHierarchy && b.enabled && !b.destroyed;
                if (en && !b.onEnabled)
                {
                    b.onEnabled = true;
                    Call(b, "OnEnable");
                    if (!b.started && !b.startQueued) { b.startQueued = true; pendingStarts.Add(b); }
                }
                else if (!en && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
                if (!g.activeInHierarchy && b.live && b is MonoBehaviour mb) { b.live = false; mb.StopAllCoroutines(); mb.CancelInvoke(); }
            }
            foreach (var ch in g.tr.children.ToArray()) Refresh(ch.go);
        }

        internal static void Send(GameObject g, string name, SendMessageOptions opt, bool broadcast)
        {
            bool found = false;
            foreach (var o in broadcast ? g.Tree(false).ToArray() : new[] { g })
                foreach (var c in o.comps.ToArray())
                {
                    // Only methods without parameters are found and no value is passed, while
                    // Unity's SendMessage can carry one argument.
                    var m = c is MonoBehaviour ? Method(c.GetType(), name, 0) : null;
                    if (m != null) { found = true; Safe(() => m.Invoke(c, null)); }
                }
            if (!found && opt == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
        {
            if (e == null) return null;
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb };
            c.stack.Push(e);
            mb.routines.Add(c);
            routines.Add(c);
            Advance(c);
            return c;
        }

        // Runs to the next yield; a nested IEnumerator (CustomYieldInstruction too) runs to its end first.
        static void Advance(Coroutine c)
        {
            c.frame = frame; c.wait = null; c.until = 0;
            while (!c.done && c.stack.Count > 0)
            {
                var e = c.stack.Peek();
                bool moved = false, failed = true;
                Safe(() => { moved = e.MoveNext(); failed = false; });
                if (failed) break;
                if (!moved) { c.stack.Pop(); continue; }
                if (e.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
                if (e.Current is WaitForSeconds w) c.until = time + w.seconds;
                // Any other yield, such as null or a WaitForEndOfFrame, waits for the next Step's
                // coroutine pass; Unity resumes WaitForEndOfFrame at the end of the same frame.
                c.wait = e.Current as Coroutine;
                return;
            }
            c.done = true;
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object o) { if (o && !destroyQueue.Contains(o)) destroyQueue.Add(o); }

        /// <summary>
        /// Objects other than GameObjects and Components are only marked destroyed, with no
        /// OnDisable or OnDestroy call; Unity sends both to a destroyed ScriptableObject.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is Transform t) o = t.go;
            if (o is GameObject g)
            {
                Kill(g);
                if (g.tr.par != null) g.tr.par.children.Remove(g.tr); else roots.Remove(g);
                g.tr.par = null;
            }
            else if (o is Component c) { KillComp(c); c.go.comps.Remove(c); }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) KillComp(c);
            foreach (var ch in g.tr.children.ToArray()) Kill(ch.go);
            g.destroyed = true;
            all.Remove(g);
        }

        static void KillComp(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
            }
            c.destroyed = true;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            // Objects other than GameObjects and Components get a shallow copy, so their reference
            // fields stay shared, where Unity copies their serialized data.
            if (src == null) { var copy = original.ShallowCopy(); copy.name += "(Clone)"; return copy; }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            suspend++;
            try
            {
                root = CloneGo(src, map);
                root.name = src.name + "(Clone)";
                foreach (var kv in map.ToArray())
                    if (kv.Key is Component oc && !(oc is Transform)) CopyFields(oc, kv.Value, map, 0);
                if (parent != null) root.tr.SetParent(parent, false);
                else { root.tr.localPosition = src.tr.position; root.tr.localEulerAngles = src.tr.eulerAngles; }
            }
            finally { suspend--; }
            Refresh(root);
            return map[original];
        }

        static GameObject CloneGo(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { tag = s.tag, active = s.active };
            g.tr.CopyFrom(s.tr);
            map[s] = g;
            map[s.tr] = g.tr;
            foreach (var c in s.comps.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var ch in s.tr.children) CloneGo(ch.go, map).tr.SetParent(g.tr, false);
            return g;
        }

        // Stand-in types: all state but [NonSerialized] bookkeeping. Game types: what Unity serializes.
        static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
        {
            for (var t = s.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Any | BindingFlags.Instance))
                {
                    var ft = f.FieldType;
#pragma warning disable SYSLIB0050
                    // For game types, readonly fields that are public or [SerializeField] are
                    // copied too, though Unity does not serialize readonly fields.
                    if (f.IsNotSerialized || t.Assembly != typeof(Engine).Assembly
#pragma warning restore SYSLIB0050
                        && (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || typeof(Delegate).IsAssignableFrom(ft)
                            || ft.IsGenericType && typeof(IEnumerable).IsAssignableFrom(ft) && ft.GetGenericTypeDefinition() != typeof(List<>)))
                        continue;
                    f.SetValue(d, Remap(f.GetValue(s), map, depth));
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            var ty = v?.GetType();
            switch (v)
            {
                // A null field of a serializable class type stays null in the clone; Unity's
                // serializer gives such a field a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case UnityEventBase ev: return ev.CloneWith(x => x != null && map.TryGetValue(x, out var y) ? y : x);
                case Array a when a.Rank == 1:
                    var na = Array.CreateInstance(ty.GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map, depth), i);
                    return na;
                case IList l when ty.IsGenericType && ty.GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(ty);
                    foreach (var x in l) nl.Add(Remap(x, map, depth));
                    return nl;
            }
            // A game's [Serializable] class or struct is copied field by field, as Unity does.
            if (depth > 7 || ty.Assembly == typeof(Engine).Assembly || ty.Assembly == typeof(object).Assembly
                || ty.IsEnum || !ty.IsDefined(typeof(SerializableAttribute), false)) return v;
            // The copy is built from the value's runtime type, so a derived instance in a
            // base-typed field stays derived; without SerializeReference, Unity keeps only the
            // declared type.
            var n = ty.IsValueType ? v : ty.GetConstructor(Any | BindingFlags.Instance, null, Type.EmptyTypes, null)?.Invoke(null);
            if (n != null) CopyFields(v, n, map, depth + 1);
            return n ?? v;
        }
    }
}
