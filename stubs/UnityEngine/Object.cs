// Stand-in for Unity's engine (UnityEngine): Object, GameObject, Component, Behaviour and MonoBehaviour, plain .NET.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Objects carry a destroyed flag that makes them compare equal to null. The only GameObject
    /// constructor is internal here, so scripts cannot create objects with new, as they can in
    /// Unity.
    /// </summary>
    public class Object
    {
        internal string objName = "";
        internal bool destroyed;

        // A component's name is its GameObject's name.
        public string name
        {
            get { return this is Component c && c.gameObject is not null ? c.gameObject.objName : objName; }
            set { if (this is Component c && c.gameObject is not null) c.gameObject.objName = value; else objName = value; }
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Runtime.Clone(original, position, rotation);
        }

        // At the end of the frame (or t seconds of game time later), with OnDisable and OnDestroy.
        public static void Destroy(Object obj, float t = 0f) { Runtime.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here a child object marks its root as persistent. Unity applies this only to root
            // objects and gives a warning for any other object.
            if (go is not null) go.transform.Root().gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Runtime.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) return g;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) return t;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab, persistent, activeSelfField = true;

        public string tag = "Untagged";
        public Transform transform { get; private set; }

        // A prefab is in no scene: it gets no messages and is not found.
        internal GameObject(string name, bool prefab)
        {
            objName = name;
            isPrefab = prefab;
            transform = new Transform();
            Runtime.Attach(this, transform);
            if (!prefab) Runtime.objects.Add(this);
        }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parentField;
                return !isPrefab && !destroyed && activeSelfField && (p is null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Runtime.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            // Here any Transform type, plain Transform included, turns the object's transform into
            // a RectTransform. Unity converts it only when a RectTransform is added.
            if (typeof(Transform).IsAssignableFrom(type)) return ToRect();
            Component c = (Component)Activator.CreateInstance(type, true);
            Runtime.Attach(this, c);
            if (c is MonoBehaviour mb) Runtime.RefreshMb(mb);
            return c;
        }

        // Replaces the plain Transform with a RectTransform that takes over its place and values.
        internal RectTransform ToRect()
        {
            if (transform is RectTransform r) return r;
            Transform old = transform;
            r = new RectTransform { localPosition = old.localPosition, rotation = old.rotation, localScale = old.localScale };
            r.gameObject = this;
            r.parentField = old.parentField;
            if (old.parentField is not null) old.parentField.children[old.parentField.children.IndexOf(old)] = r;
            foreach (Transform c in old.children)
            {
                c.parentField = r;
                r.children.Add(c);
            }
            components[components.IndexOf(old)] = r;
            transform = r;
            old.destroyed = true;
            return r;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        // Starts with itself, then the parents.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parentField)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        // Calls the method by name on every script of this object (private ones too).
        public void SendMessage(string methodName) { Runtime.SendMessage(this, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Runtime.SendMessage(this, methodName, value, true); }

        // The first active live object with that name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Runtime.objects)
                if (go.objName == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        // Toggling a script calls its OnEnable / OnDisable.
        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour mb && gameObject is not null) Runtime.RefreshMb(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        // Runs on game time; keeps running while the object is inactive, ends when the script is destroyed.
        public void Invoke(string methodName, float time)
        {
            Runtime.invokes.Add(new Runtime.InvokeCall { target = this, method = methodName, due = Time.now + time });
        }

        public void CancelInvoke() { Runtime.invokes.RemoveAll(i => ReferenceEquals(i.target, this)); }
        public void CancelInvoke(string methodName) { Runtime.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName); }

        // Stops when its object is deactivated or destroyed.
        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
    }
}
