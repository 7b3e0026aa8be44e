// The host's helpers for building scenes: objects, UI parts, animators and blank placeholder art.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Build
{
    /// <summary>
    /// Parents with worldPositionStays false, so the object keeps its local transform under the
    /// parent. The active flag is applied last, after the components and parent are in place.
    /// </summary>
    public static GameObject Go(string name, Transform parent = null, bool active = true, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static GameObject Ui(string name, Transform parent, bool active = true, params Type[] components)
    {
        // RectTransform goes first so it exists before the other listed components. For example,
        // Ui("X", p, true, typeof(Image)) builds the types [RectTransform, Image].
        var types = new Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        return Go(name, parent, active, types);
    }

    public static Text Text(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, bool active = true)
    {
        var image = Ui(name, parent, active).AddComponent<Image>();
        // The sprite is named after the object, and that name is what GameHost's scene listing
        // prints for it.
        image.sprite = Sprite(name);
        return image;
    }

    /// <summary>A button with an image and a child "Text" label.</summary>
    public static Button Button(string name, Transform parent, string label = null, bool active = true)
    {
        var go = Ui(name, parent, active);
        go.AddComponent<Image>().sprite = Sprite(name);
        // Without a label the button gets no child text.
        if (label != null) Text("Text", go.transform, label);
        return go.AddComponent<Button>();
    }

    public static Slider Slider(string name, Transform parent)
    {
        var go = Ui(name, parent);
        Image("Fill", go.transform);
        return go.AddComponent<Slider>();
    }

    /// <summary>An input field with a child "Placeholder" text.</summary>
    public static InputField Input(string name, Transform parent, bool active = true)
    {
        var go = Ui(name, parent, active);
        var field = go.AddComponent<InputField>();
        field.placeholder = Text("Placeholder", go.transform, "");
        Text("Text", go.transform);
        return field;
    }

    public static Animator Anim(GameObject go, string defaultState, params (string trigger, string state)[] map) =>
        go.AddComponent<Animator>().Setup(defaultState, map);

    /// <summary>Blank placeholder art.</summary>
    public static Sprite Sprite(string name)
    {
        // A 1x1 texture. Both the texture and the sprite carry the name, since the name is the
        // only thing that tells placeholders apart.
        var s = UnityEngine.Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
        s.name = name;
        return s;
    }

    public static Sprite[] Sprites(string prefix, int count)
    {
        var list = new Sprite[count];
        // Names run from prefix0 to prefix(count-1); for example, Sprites("CardBack", 2) gives
        // CardBack0 and CardBack1.
        for (int i = 0; i < count; i++) list[i] = Sprite(prefix + i);
        return list;
    }

    /// <summary>One placeholder for each card dealt (types 0-10), named after its type, in the order of the values.</summary>
    public static Sprite[] CardSprites(string suffix = "")
    {
        // Eleven entries cover values 0-10, so Devil (11) gets none. A suffix such as "Big" names
        // the large versions.
        var list = new Sprite[11];
        for (int i = 0; i < list.Length; i++) list[i] = Sprite(((CardType)i).ToString() + suffix);
        return list;
    }

    /// <summary>Sets a serialized private field, as a scene file would.</summary>
    public static void Set(object target, string field, object value)
    {
        // Looks for instance fields, public or not, on the object's runtime type. A wrong name
        // throws MissingFieldException with the type and field name instead of being skipped.
        var f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new MissingFieldException(target.GetType().Name, field);
        f.SetValue(target, value);
    }
}
