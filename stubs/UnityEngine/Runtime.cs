// Stand-in for Unity's engine (UnityEngine): the player loop, the life cycle messages, Invoke, coroutines,
// Instantiate's deep copy and scene loading, plain .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    // Waits on game time, counted from the moment it is yielded (one instance may be yielded again).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Coroutine waitFor;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    internal static class Runtime
    {
        internal sealed class InvokeCall
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        const double Eps = 1e-4;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> toDestroy = new List<(Object, double)>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static int building, activeScene = -1, pendingScene = -1;

        // Forgets every object without messages; the scene registry stays.
        internal static void Reset()
        {
            // As when the player quits: OnDisable and OnDestroy, so static events lose their handlers.
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentField is null) DestroyNow(go);
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); cameras.Clear(); colliders.Clear(); bodies.Clear();
            invokes.Clear(); toStart.Clear(); coroutines.Clear(); toDestroy.Clear();
            building = 0;
            activeScene = pendingScene = -1;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            if (go.isPrefab) return;
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is Camera cam) cameras.Add(cam);
            else if (c is Collider2D col) colliders.Add(col);
            else if (c is Rigidbody2D rb) bodies.Add(rb);
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                StopCoroutines(mb);
                invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
            }
            else if (c is Camera cam) cameras.Remove(cam);
            else if (c is Collider2D col) colliders.Remove(col);
            else if (c is Rigidbody2D rb) bodies.Remove(rb);
        }

        // ---- life cycle ----

        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.isPrefab || go.destroyed) return;
            RefreshSelf(go);
            foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        static void RefreshSelf(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) RefreshMb(mb);
        }

        // Awake on first activity, OnEnable / OnDisable on each change; deactivation stops coroutines.
        internal static void RefreshMb(MonoBehaviour mb)
        {
            if (building > 0 || mb.destroyed || mb.gameObject.isPrefab) return;
            if (!mb.awoken && mb.gameObject.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool active = !mb.destroyed && mb.gameObject.activeInHierarchy;
            if (active && mb.enabledField && !mb.onEnabled && mb.awoken)
            {
                mb.onEnabled = true;
                if (!mb.started) toStart.Add(mb);
                Call(mb, "OnEnable");
            }
            else if ((!active || !mb.enabledField) && mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (!active) StopCoroutines(mb);
        }

        // Builders and Host.Build: Awake / OnEnable wait until the outermost one returns, then run in creation order.
        internal static void Build(Action build)
        {
            // Unity runs Awake and OnEnable inside AddComponent or Instantiate straight away.
            // While a build is open here, they wait for the outermost Build.
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed) RefreshSelf(go);
            RunDestroys();
        }

        internal static void LoadNow(int index)
        {
            Action build;
            if (!scenes.TryGetValue(index, out build))
            {
                Debug.LogError("Scene with build index " + index + " is not registered");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentField is null && !go.persistent) DestroyNow(go);
            activeScene = index;
            Build(build);
        }

        // ---- the frame ----

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.Advance();
            RunStarts();
            MonoBehaviour[] live = behaviours.FindAll(b => b.started).ToArray();
            // Physics steps here once per frame on the scaled frame time, and no FixedUpdate
            // message is ever sent. Unity steps physics on its own fixed timestep and calls
            // FixedUpdate there.
            if (Time.deltaTime > 0f) Physics2D.Step(Time.deltaTime);
            if (Input.GetMouseButtonDown(0)) Physics2D.MouseDown();
            Each(live, "Update");
            RunInvokes();
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && (co.waitFor is null || co.waitFor.done) && Time.frameCount >= co.resumeFrame && Time.now + Eps >= co.resumeAt)
                    Step(co);
            Each(live, "LateUpdate");
            RunDestroys();
            if (pendingScene >= 0)
            {
                int s = pendingScene;
                pendingScene = -1;
                LoadNow(s);
            }
        }

        static void RunStarts()
        {
            MonoBehaviour[] list = toStart.ToArray();
            toStart.Clear();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.started || mb.destroyed || !mb.onEnabled) continue;
                mb.started = true;
                MethodInfo m = Find(mb.GetType(), "Start", false);
                if (m != null && Run(mb, m, null) is IEnumerator e) StartCoroutine(mb, e);
            }
        }

        static void Each(MonoBehaviour[] list, string message)
        {
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && mb.onEnabled) Call(mb, message);
        }

        static void RunInvokes()
        {
            foreach (InvokeCall c in invokes.Where(i => i.due <= Time.now + Eps).OrderBy(i => i.due).ToArray())
            {
                if (!invokes.Remove(c)) continue;
                MethodInfo m = Find(c.target.GetType(), c.method, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + c.target.GetType().Name + "." + c.method + " couldn't be called.");
                else Run(c.target, m, null);
            }
        }

        internal static void Destroy(Object o, float t)
        {
            if (o is not null && !o.destroyed) toDestroy.Add((o, Time.now + t));
        }

        static void RunDestroys()
        {
            foreach (var d in toDestroy.ToArray())
            {
                if (d.due > Time.now + Eps) continue;
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                List<GameObject> all = new List<GameObject>();
                Tree(go, all);
                List<MonoBehaviour> scripts = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
                foreach (MonoBehaviour mb in scripts) Disable(mb);
                foreach (MonoBehaviour mb in scripts)
                    if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                if (go.transform.parentField is not null) go.transform.parentField.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (Component c in g.components) Kill(c);
                }
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Kill(c);
            }
            else o.destroyed = true;
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, "OnDisable");
        }

        static void Tree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform t in go.transform.children) Tree(t.gameObject, all);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine to its next wait: null = next frame, WaitForSeconds = game time,
        // IEnumerator = run it nested, Coroutine = until that one ends.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                object y = top.Current;
                co.waitFor = null;
                co.resumeAt = 0;
                co.resumeFrame = 0;
                if (y is IEnumerator inner) co.stack.Push(inner);
                else if (y is Coroutine other)
                {
                    if (other.done) continue;
                    co.waitFor = other;
                    return;
                }
                else
                {
                    if (y is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
                    co.resumeFrame = Time.frameCount + 1;
                    return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (ReferenceEquals(co.owner, mb)) Finish(co);
        }

        // ---- messages ----

        // The method by name in the class or its bases, private too; prefers one taking an argument when one is given.
        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name, withArg), out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name != name || n > 1) continue;
                    if (found == null || (n == 1) == withArg) found = m;
                }
            methods[(type, name, withArg)] = found;
            return found;
        }

        static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = Find(mb.GetType(), message, false);
            if (m != null) Run(mb, m, null);
        }

        // Script exceptions are logged and the frame goes on, as in Unity.
        static object Run(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Engine messages (triggers, mouse) to every script of the object.
        internal static void Message(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                {
                    MethodInfo m = Find(mb.GetType(), name, true);
                    if (m != null) Run(mb, m, arg);
                }
        }

        internal static void SendMessage(GameObject go, string name, object arg, bool withArg)
        {
            bool found = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    MethodInfo m = Find(mb.GetType(), name, withArg);
                    if (m == null) continue;
                    found = true;
                    Run(mb, m, arg);
                }
            if (!found) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // Converts a value to a field's or parameter's type, as the engine's deserializer would.
        internal static object Convert(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            if (v is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            if (v is Component c && t == typeof(GameObject)) return c.gameObject;
            if (v is IEnumerable e && !(v is string))
            {
                Type et = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
                if (et != null)
                {
                    List<object> items = e.Cast<object>().Select(x => Convert(x, et)).ToList();
                    IList list = t.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < items.Count; i++)
                        if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                    return list;
                }
            }
            if (t.IsEnum) return v is string s ? Enum.Parse(t, s) : Enum.ToObject(t, v);
            foreach (MethodInfo op in t.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(v.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static)))
                if (op.Name == "op_Implicit" && op.ReturnType == t && op.GetParameters()[0].ParameterType.IsInstanceOfType(v))
                    return op.Invoke(null, new[] { v });
            return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        // ---- Instantiate ----

        // Copies the whole hierarchy, every component and every field; references into the original
        // hierarchy point to the copy's own objects. The copy is live at once.
        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) throw new ArgumentException("Instantiate: the object to copy is null");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(src, map, null);
            foreach (KeyValuePair<object, object> p in map.ToArray())
                if (p.Key is Component from)
                {
                    CopyFields(from, p.Value, map);
                    if (from is Behaviour b) ((Behaviour)p.Value).enabledField = b.enabledField;
                }
            Transform t = copy.transform;
            t.position = position;
            t.rotation = rotation;
            copy.objName = src.objName + "(Clone)";
            Refresh(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, Transform parent)
        {
            GameObject go = new GameObject(src.objName, false);
            go.tag = src.tag;
            go.activeSelfField = src.activeSelfField;
            if (src.transform is RectTransform) go.ToRect();
            Transform t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.rotation = src.transform.rotation;
            t.localScale = src.transform.localScale;
            if (parent is not null)
            {
                t.parentField = parent;
                parent.children.Add(t);
            }
            map[src] = go;
            map[src.transform] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = n;
                Attach(go, n);
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, map, t);
            return go;
        }

        // Every instance field below the engine's base classes, any visibility.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                // Unity's Instantiate copies only serialized fields and leaves the others at their
                // defaults. Here every field is copied, so private state, dictionaries and
                // delegates also carry over to the copy.
                foreach (FieldInfo f in t.GetFields(All))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        // Arrays, lists and dictionaries become new containers; the engine's own plain classes (and [Serializable] ones)
        // are copied; delegates aimed into the hierarchy are re-aimed at the copy.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is Object || v is string || v is YieldInstruction) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = (Array)a.Clone();
                if (a.Rank == 1 && !t.GetElementType().IsValueType)
                    for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && v is IList list)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in list) n.Add(CopyValue(e, map));
                return n;
            }
            if (t.IsGenericType && v is IDictionary dict)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) n.Add(CopyValue(e.Key, map), CopyValue(e.Value, map));
                return n;
            }
            if (v is Delegate d)
            {
                Delegate r = null;
                foreach (Delegate part in d.GetInvocationList())
                    r = Delegate.Combine(r, part.Target != null && map.TryGetValue(part.Target, out mapped)
                        ? Delegate.CreateDelegate(t, mapped, part.Method) : part);
                return r;
            }
            bool engineData = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
            if (t.IsClass && (engineData || t.IsDefined(typeof(SerializableAttribute), false)) && t.Assembly != typeof(object).Assembly)
            {
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }
}
