// Stand-in for the project's Unity scene files (not written): builds each scene's objects in code,
// wired as the scene would be (inspector fields, button listeners, blank placeholder sprites), and
// registers them with SceneManager.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Register()
    {
        RegisterShared();
        RegisterBlockBlast();
        RegisterBuilder();
        RegisterBubble();
    }

    static partial void RegisterShared();
    static partial void RegisterBlockBlast();
    static partial void RegisterBuilder();
    static partial void RegisterBubble();

    /// <summary>A scene object under parent (null: a root object).</summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    /// <summary>A UI object: RectTransform of the given size under parent.</summary>
    static RectTransform Rect(string name, Transform parent, float width = 100, float height = 100, bool active = true)
    {
        RectTransform rect = Obj(name, parent, active).AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    /// <summary>The scene's "Canvas": 720x1280 units, scaled to fill the main camera's view.</summary>
    static RectTransform Canvas()
    {
        RectTransform canvas = Rect("Canvas", null, 720, 1280);
        canvas.gameObject.AddComponent<Canvas>();
        canvas.localScale = Vector3.one / 128f;
        return canvas;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Rect(name, parent).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        RectTransform rect = Rect(name, parent);
        rect.gameObject.AddComponent<Image>();
        Button button = rect.gameObject.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>Blank placeholder art: a sprite of one colour.</summary>
    static Sprite Art(Color color, int width = 100, int height = 100)
    {
        return Sprite.Blank(width, height, color);
    }
}
