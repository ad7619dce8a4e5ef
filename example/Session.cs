// One run of the game in the host: boots it and runs the example's commands (also used by the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Runs the game in the host for one session. Boot resets the host, seeds Random with 1, registers
/// the scenes, builds the persistent objects, opens the chosen scene and runs one frame. Execute
/// splits a command line and dispatches on its first word: key, tap, drag and send drive the game
/// by setting host input and running Host.Frame, while show, inspect and prefs render state as
/// text. Bad input raises UsageException and other exceptions are caught too, so failures come back
/// as strings starting with "error:" instead of exceptions.
/// </summary>
public static class Session
{
    /// <summary>
    /// The invariant culture keeps numbers parsed and printed with a dot, e.g. "0.5", under any
    /// system locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Boot(int scene, string prefsFile)
    {
        Host.Reset();
        Random.InitState(1);
        Host.PrefsPath = prefsFile;
        Scenes.RegisterAll();
        // Persistent objects come before the scene, since the map's skin view looks up the Store
        // among them.
        Persistent.Build();
        Host.OpenScene(scene);
        Host.Frame(); // the first frame: Start has run, as on the first screen a player sees
    }

    /// <summary>Runs one command line; returns what it printed (empty when nothing).</summary>
    public static string Execute(string commandLine)
    {
        // A null separator array splits on any whitespace and drops empty entries, so "tap  10
        // 20" gives three words. A null line is treated as empty.
        string[] a = (commandLine ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        try
        {
            switch (a[0])
            {
                case "wait": Host.Run(Num(a, 1)); return "";
                case "key": return Key(a);
                case "tap": return Tap(Num(a, 1), Num(a, 2));
                case "drag": return Drag(Num(a, 1), Num(a, 2), Num(a, 3), Num(a, 4), a.Length > 5 ? Num(a, 5) : 0.3f);
                case "send": return Send(a);
                case "show": return Show();
                // The rest of the line is joined back together so object names containing spaces
                // still work.
                case "inspect": return a.Length > 1 ? Inspect(string.Join(" ", a.Skip(1))) : "error: inspect OBJECT";
                case "prefs": return Prefs();
                case "quit": return "";
                default: return "error: unknown command '" + a[0] + "' (wait, key, tap, drag, send, show, inspect, prefs, quit)";
            }
        }
        catch (UsageException e)
        {
            return "error: " + e.Message;
        }
        catch (Exception e)
        {
            // Exceptions thrown inside reflection calls arrive wrapped in
            // TargetInvocationException, so the inner one is reported, with the first stack line
            // as its location.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string where = (e.StackTrace ?? "").Split('\n').FirstOrDefault() ?? "";
            return "error: " + e.GetType().Name + ": " + e.Message + " " + where.Trim();
        }
    }

    class UsageException : Exception
    {
        public UsageException(string m) : base(m) { }
    }

    static float Num(string[] a, int i)
    {
        float v;
        // A missing or non-numeric value fails: "tap 10" gives "tap: number expected", and "tap x
        // 5" gives "tap: number expected, got 'x'".
        if (i >= a.Length || !float.TryParse(a[i], NumberStyles.Float, Inv, out v))
            throw new UsageException(a[0] + ": number expected" + (i < a.Length ? ", got '" + a[i] + "'" : ""));
        return v;
    }

    static string Key(string[] a)
    {
        KeyCode k;
        // Names match case-insensitively ("space" gives KeyCode.Space). Numeric text is refused
        // because Enum.TryParse would accept any number. One frame runs after the press.
        if (a.Length < 2 || !Enum.TryParse(a[1], true, out k) || int.TryParse(a[1], out _))
            throw new UsageException("key NAME: unknown KeyCode '" + (a.Length > 1 ? a[1] : "") + "'");
        Host.PressKey(k);
        Host.Frame();
        return "";
    }

    static string Tap(float x, float y)
    {
        // The press and the release happen at the same point, each followed by its own frame, so
        // the game sees a down frame and then an up frame.
        Vector2 p = new Vector2(x, y);
        Host.SetPointer(p, true);
        Host.Frame();
        Host.SetPointer(p, false);
        Host.Frame();
        return "";
    }

    static string Drag(float x1, float y1, float x2, float y2, float seconds)
    {
        Vector2 from = new Vector2(x1, y1), to = new Vector2(x2, y2);
        // Runs one moving frame per 1/60 s, at least one: 0.3 s gives 18, so a drag runs 20 frames
        // counting the press and the release. The last Lerp step lands exactly on the end point.
        int steps = Math.Max(1, (int)Math.Round(seconds * 60f));
        Host.SetPointer(from, true);
        Host.Frame();
        for (int i = 1; i <= steps; i++)
        {
            Host.SetPointer(Vector2.Lerp(from, to, (float)i / steps), true);
            Host.Frame();
        }
        Host.SetPointer(to, false);
        Host.Frame();
        return "";
    }

    // What a scene button does: one frame runs first (a click comes after the scene has started: every
    // Start has run), then SendMessage to the named object, then one frame for what it asked (loads, destroys).
    static string Send(string[] a)
    {
        if (a.Length < 3) throw new UsageException("send OBJECT METHOD [ARG]");
        GameObject go = Find(a[1]);
        MethodInfo m = null;
        foreach (Component c in go.GetComponents<Component>())
        {
            // Searches each MonoBehaviour's type and its base types for a declared instance
            // method, public or not, with that name and at most one parameter. The first component
            // that has one wins; non-MonoBehaviour components are skipped.
            for (Type t = c.GetType(); c is MonoBehaviour && t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == a[2] && x.GetParameters().Length <= 1);
            if (m != null) break;
        }
        Button button = go.GetComponent<Button>();
        // onClick is a fallback, used only when no component has a method of that name.
        if (m == null && button != null && a[2] == "onClick")
        {
            // A click on the button as the event system gives it: an off (not interactable) button ignores it.
            Host.Frame();
            if (button.interactable) button.onClick.Invoke();
            Host.Frame();
            return button.interactable ? "" : "button " + a[1] + " is off";
        }
        if (m == null) throw new UsageException(a[1] + " has no method " + a[2] + (button != null ? " (a button: send " + a[1] + " onClick)" : ""));
        ParameterInfo[] ps = m.GetParameters();
        object arg = a.Length > 3 ? Arg(string.Join(" ", a.Skip(3))) : null;
        // Arg yields int before float, so for a float parameter "2" is converted to 2f. Only
        // primitive parameter types are converted, and a failed conversion becomes a usage error.
        if (arg != null && ps.Length == 1 && arg.GetType() != ps[0].ParameterType && ps[0].ParameterType.IsPrimitive)
        {
            try { arg = Convert.ChangeType(arg, ps[0].ParameterType, Inv); }
            catch (Exception) { throw new UsageException(a[2] + " takes " + ps[0].ParameterType.Name + ", got '" + arg + "'"); }
        }
        Host.Frame();
        // The frame just run may have destroyed the object; the engine's null check then reports
        // it.
        if (go == null) return "error: " + a[1] + " was destroyed";
        if (arg == null) go.SendMessage(a[2]);
        else go.SendMessage(a[2], arg);
        Host.Frame();
        return "";
    }

    /// <summary>
    /// Tries int, float, bool, then raw text, in that order: "3" gives 3, "3.5" gives 3.5f, "true"
    /// gives true, and "Game Over" stays text.
    /// </summary>
    static object Arg(string s)
    {
        int i;
        float f;
        bool b;
        if (int.TryParse(s, NumberStyles.Integer, Inv, out i)) return i;
        if (float.TryParse(s, NumberStyles.Float, Inv, out f)) return f;
        if (bool.TryParse(s, out b)) return b;
        return s;
    }

    static GameObject Find(string name)
    {
        GameObject found = null;
        foreach (GameObject go in Host.Objects)
        {
            // Keeps the first match and replaces it only when it is inactive and a later one is
            // active. So the first active object of that name wins, otherwise the first inactive
            // one; destroyed entries are skipped.
            if (go != null && go.name == name && (found == null || (!found.activeInHierarchy && go.activeInHierarchy)))
                found = go;
        }
        if (found == null) throw new UsageException("no object named '" + name + "'");
        return found;
    }

    // ---- show: the screen as text ----

    static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat(Inv, "scene {0}, time {1:0.00}", SceneManager.GetActiveScene().buildIndex, Time.time).AppendLine();
        foreach (GameObject go in Host.Objects.ToList())
        {
            if (go == null || !go.activeInHierarchy) continue;
            CanvasGroup cg = go.GetComponent<CanvasGroup>();
            // A CanvasGroup reports its own alpha as shown or hidden only when no group above it
            // is hidden. Anything under a hidden group, and a hidden group's own texts, buttons
            // and sliders, is left out.
            bool parentShown = Shown(go.transform.parent);
            if (cg != null && parentShown)
                Line(sb, "window", go.name, cg.alpha > 0 ? "shown" : "hidden");
            if (!parentShown || (cg != null && cg.alpha <= 0)) continue;
            TextMeshProUGUI t = go.GetComponent<TextMeshProUGUI>();
            if (t != null) Line(sb, "text", go.name, Visible(t));
            Button b = go.GetComponent<Button>();
            if (b != null) Line(sb, "button", go.name, b.interactable ? "on" : "off");
            Slider s = go.GetComponent<Slider>();
            if (s != null) Line(sb, "slider", go.name, F(s.value));
        }
        return sb.ToString().TrimEnd();
    }

    // The characters shown: style tags dropped, <sprite=N> kept (one character), cut at maxVisibleCharacters.
    static string Visible(TextMeshProUGUI t)
    {
        // Tags are skipped and count nothing, except sprite tags, which count as one character:
        // "<b>Hi</b> 0<sprite=1>" gives "Hi 0<sprite=1>", 5 characters. A '<' with no later '>' is
        // kept as text, and a '\r' is dropped but still counts.
        string s = t.text ?? "";
        StringBuilder sb = new StringBuilder();
        int shown = 0;
        for (int i = 0; i < s.Length && shown < t.maxVisibleCharacters; i++)
        {
            int close = s[i] == '<' ? s.IndexOf('>', i) : -1;
            if (close < 0)
            {
                sb.Append(s[i] == '\n' ? "\\n" : s[i] == '\r' ? "" : s[i].ToString());
                shown++;
                continue;
            }
            if (s.Substring(i + 1, close - i - 1).StartsWith("sprite"))
            {
                sb.Append(s, i, close - i + 1);
                shown++;
            }
            i = close;
        }
        return sb.ToString();
    }

    // No CanvasGroup on this transform or above it is hidden.
    static bool Shown(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup cg = t.gameObject.GetComponent<CanvasGroup>();
            if (cg != null && cg.alpha <= 0) return false;
        }
        return true;
    }

    static void Line(StringBuilder sb, string kind, string name, string value)
    {
        // The kind is padded to seven columns, e.g. "text   HUD_Timer: 0" and "button Button_Home:
        // on".
        sb.Append(kind.PadRight(7)).Append(name).Append(": ").Append(value).AppendLine();
    }

    // ---- inspect: position, active state, each component's fields ----

    static string Inspect(string name)
    {
        GameObject go = Find(name);
        Transform tr = go.transform;
        StringBuilder sb = new StringBuilder();
        sb.Append(go.name).Append(go.activeSelf ? " active" : " inactive");
        if (go.activeSelf && !go.activeInHierarchy) sb.Append(" (parent inactive)");
        sb.Append(", at ").Append(Value(tr.position));
        if (tr.parent != null) sb.Append(" local ").Append(Value(tr.localPosition)).Append(", parent ").Append(tr.parent.gameObject.name);
        if (tr.childCount > 0) sb.Append(", ").Append(tr.childCount).Append(" children");
        sb.AppendLine();
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Transform) continue;
            Type type = c.GetType();
            sb.Append("  ").Append(type.Name);
            if (c is Behaviour && !((Behaviour)c).enabled) sb.Append(" (disabled)");
            sb.AppendLine();
            // For game scripts the walk stops at MonoBehaviour, so only their own and intermediate
            // base class fields are listed. For engine components it stops at Behaviour or
            // Component.
            Type stop = c is MonoBehaviour && type.Assembly != typeof(MonoBehaviour).Assembly ? typeof(MonoBehaviour) : typeof(Component);
            for (Type t = type; t != null && t != stop && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Auto-property backing fields, named like <Speed>k__BackingField, are shown
                    // by the property name, Speed.
                    string fname = f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;
                    sb.Append("    ").Append(fname).Append(" = ").Append(Value(f.GetValue(c))).AppendLine();
                }
            }
        }
        return sb.ToString().TrimEnd();
    }

    static string F(float v)
    {
        // Prints up to three decimals with trailing zeros dropped: 2.5f gives "2.5", 1f/3 gives
        // "0.333", and 100f gives "100".
        return v.ToString("0.###", Inv);
    }

    static string Value(object v, int depth = 0)
    {
        if (v == null) return "null";
        if (v is Object)
        {
            Object o = (Object)v;
            // A destroyed engine object compares equal to null through its overloaded operator,
            // even though the reference is set.
            if (o == null) return "null (destroyed)";
            if (v is GameObject) return o.name;
            if (v is Transform) return ((Transform)v).gameObject.name + " (Transform)";
            if (v is Component) return ((Component)v).gameObject.name + " (" + v.GetType().Name + ")";
            return o.name;
        }
        if (v is string) return "\"" + v + "\"";
        if (v is float) return F((float)v);
        if (v is double) return ((double)v).ToString("0.###", Inv);
        if (v is bool) return (bool)v ? "true" : "false";
        if (v is Vector3) { Vector3 p = (Vector3)v; return "(" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ")"; }
        if (v is Vector2) { Vector2 p = (Vector2)v; return "(" + F(p.x) + ", " + F(p.y) + ")"; }
        if (v is IList)
        {
            IList l = (IList)v;
            // Nested lists show only their count. The top list shows its count and at most 12
            // items, so a 51-item list prints "[51] ", then 12 items, then ", ...".
            if (depth > 0) return "[" + l.Count + "]";
            List<string> items = new List<string>();
            for (int i = 0; i < l.Count && i < 12; i++) items.Add(Value(l[i], depth + 1));
            return "[" + l.Count + "] " + string.Join(", ", items) + (l.Count > 12 ? ", ..." : "");
        }
        if (v is IDictionary) return "{" + ((IDictionary)v).Count + " entries}";
        if (v is IFormattable) return ((IFormattable)v).ToString(null, Inv);
        return v.ToString();
    }

    // ---- prefs: the saved values ----

    // The prefs file after a save, "key=i:5" lines shown as "key = 5"; keys name0..nameN in a row share one line.
    static string Prefs()
    {
        // Saving first makes the file hold the current values.
        PlayerPrefs.Save();
        if (Host.PrefsPath == null)
            return "(memory only: start with --prefs FILE to see the saved values)";
        List<KeyValuePair<string, string>> kv = new List<KeyValuePair<string, string>>();
        foreach (string l in System.IO.File.ReadAllLines(Host.PrefsPath))
        {
            int eq = l.IndexOf('=');
            // The value starts three characters after '=', past a type tag like "i:", so
            // "coins=i:5" becomes coins and 5. Math.Min keeps a short line from throwing.
            if (eq > 0) kv.Add(new KeyValuePair<string, string>(l.Substring(0, eq), l.Substring(Math.Min(l.Length, eq + 3))));
        }
        if (kv.Count == 0) return "(nothing saved)";
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < kv.Count; i++)
        {
            // Runs of keys stem0, stem1, ... in file order collapse into one line, so lock0=1,
            // lock1=0, lock2=0 print as "lock[0..2] = 1,0,0". The length check requires trailing
            // digits, and a run must start at 0, so a lone lock1 prints alone.
            string stem = kv[i].Key.TrimEnd("0123456789".ToCharArray());
            int n = 0;
            while (i + n < kv.Count && stem.Length < kv[i + n].Key.Length && kv[i + n].Key == stem + n) n++;
            if (n > 1)
            {
                sb.Append(stem).Append("[0..").Append(n - 1).Append("] = ")
                  .Append(string.Join(",", kv.Skip(i).Take(n).Select(p => p.Value))).AppendLine();
                i += n - 1;
            }
            else
            {
                sb.Append(kv[i].Key).Append(" = ").Append(kv[i].Value).AppendLine();
            }
        }
        return sb.ToString().TrimEnd();
    }
}
