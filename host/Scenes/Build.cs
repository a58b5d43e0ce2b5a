// Small helpers the scene builders use to make objects and link them, as a scene file would.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    // A prefab: built inactive so nothing wakes, handed to Resources as an asset, then saved active or not.
    public static GameObject Prefab(string path, Action<GameObject> fill, bool active = true)
    {
        var root = Obj(System.IO.Path.GetFileName(path), null, false);
        fill(root);
        Resources.Register(path, root);
        root.SetActive(active);
        return root;
    }

    // A dialog panel: a Dialog with the CanvasGroup its fade uses.
    public static Dialog Dialog(string name, Transform parent, bool active = false)
    {
        var go = Obj(name, parent, active);
        go.AddComponent<CanvasGroup>();
        return go.AddComponent<Dialog>();
    }

    public static Button Button(string name, Transform parent, Action onClick)
    {
        var b = Add<Button>(name, parent);
        b.onClick.AddListener(() => onClick());
        return b;
    }

    public static Toggle Toggle(string name, Transform parent, bool isOn = false)
    {
        var t = Add<Toggle>(name, parent);
        t.isOn = isOn;
        return t;
    }
}
