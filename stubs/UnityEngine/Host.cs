// The host's own calls (not Unity's): what the example and the tests use to drive the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace EngineHost
{
    public static class Host
    {
        public static TextWriter Log = Console.Out;
        public static bool QuitRequested;

        // PlayerPrefs' file; setting it loads the file (null: memory only).
        public static string PrefsPath
        {
            get { return PlayerPrefs.path; }
            set { PlayerPrefs.path = value; PlayerPrefs.Load(); }
        }

        // Every live GameObject (scene and persistent, not prefabs), in creation order.
        public static IReadOnlyList<GameObject> Objects { get { return Runtime.objects.ToArray(); } }

        // Destroys everything (OnDisable, OnDestroy, as on quitting) and puts time, input, prefs, screen, social,
        // sound and log back.
        public static void Reset()
        {
            Runtime.Reset();
            Time.Reset();
            UnityEngine.Input.Reset();
            Physics2D.Reset();
            Application.Reset();
            PrefsPath = null;
            QuitRequested = false;
            Screen.width = 1920;
            Screen.height = 1080;
            Social.Active = null;
            FMOD.Studio.SoundDevice.Reset();
            Log = Console.Out;
        }

        public static void RegisterScene(int buildIndex, Action build) { Runtime.scenes[buildIndex] = build; }

        // What SceneManager.LoadScene does at the end of a frame, now.
        public static void OpenScene(int buildIndex) { Runtime.LoadNow(buildIndex); }

        // Objects made inside get Awake / OnEnable when it returns, after their fields are set.
        public static void Build(Action build) { Runtime.Build(build); }

        public static void Frame(float dt = 1f / 60f) { Runtime.Frame(dt); }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60.0); i > 0; i--) Frame(1f / 60f);
        }

        // Down for the next frame only.
        public static void PressKey(KeyCode key) { UnityEngine.Input.nextKeys.Add(key); }

        // The one finger / mouse, from the next frame on.
        public static void SetPointer(Vector2 screenPos, bool down)
        {
            UnityEngine.Input.nextPosition = screenPos;
            UnityEngine.Input.nextDown = down;
        }

        // A child of a prefab is a prefab part too.
        public static GameObject NewObject(string name, GameObject parent = null)
        {
            GameObject go = new GameObject(name, parent is not null && parent.isPrefab);
            if (parent is not null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        // Sets a field (or property) by name, any visibility, base classes too, converting the value.
        public static object Set(object target, string field, object value)
        {
            MemberInfo m = Member(target.GetType(), field);
            if (m is FieldInfo f) f.SetValue(target, Runtime.Convert(value, f.FieldType));
            else ((PropertyInfo)m).SetValue(target, Runtime.Convert(value, ((PropertyInfo)m).PropertyType));
            return target;
        }

        public static object Get(object target, string field)
        {
            MemberInfo m = Member(target.GetType(), field);
            return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);
        }

        static MemberInfo Member(Type type, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                MemberInfo m = (MemberInfo)t.GetField(name, all) ?? t.GetProperty(name, all);
                if (m != null) return m;
            }
            throw new ArgumentException(type.Name + " has no field " + name);
        }
    }
}
