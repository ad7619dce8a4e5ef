// The example's scene-building helpers: what a scene file would hold, made in code.
using EngineHost;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Kit
{
    /// <summary>A live object at (x, y) under parent (prefab part when parent is one).</summary>
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject go = Host.NewObject(name, parent);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>Adds a component and sets its fields by name, as the engine deserializes them.</summary>
    public static T Add<T>(GameObject go, params object[] fieldsAndValues) where T : Component
    {
        T c = go.AddComponent<T>();
        for (int i = 0; i + 1 < fieldsAndValues.Length; i += 2)
            Host.Set(c, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
        return c;
    }

    public static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        TextMeshProUGUI t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>A window: CanvasGroup (shown or hidden) and an Animator.</summary>
    public static GameObject Panel(string name, GameObject parent, bool shown)
    {
        GameObject go = Obj(name, parent);
        CanvasGroup cg = go.AddComponent<CanvasGroup>();
        cg.alpha = shown ? 1 : 0;
        cg.interactable = shown;
        cg.blocksRaycasts = shown;
        go.AddComponent<Animator>();
        return go;
    }

    public static Button Button(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    public static Image Image(string name, GameObject parent, string sprite = null)
    {
        Image i = Obj(name, parent).AddComponent<Image>();
        if (sprite != null) i.sprite = Sprite(sprite);
        return i;
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite(name);
    }

    public static Sprite[] Sprites(string prefix, int count)
    {
        Sprite[] s = new Sprite[count];
        for (int i = 0; i < count; i++) s[i] = Sprite(prefix + i);
        return s;
    }

    /// <summary>A box collider, a trigger unless told.</summary>
    public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = true)
    {
        BoxCollider2D b = go.AddComponent<BoxCollider2D>();
        b.size = new Vector2(w, h);
        b.isTrigger = trigger;
        return b;
    }
}
