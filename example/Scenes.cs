// The host's part: the scenes the Unity editor would hold, built in code, handed to the engine by name.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public const string First = "Loading";

    public static void Register()
    {
        Host.scenes[First] = Loading;
        Host.scenes["MainMenu"] = MainMenu;
        Host.scenes["Racing"] = Racing;
    }

    // Starts the game afresh: a new engine, then the first scene.
    public static void Start()
    {
        Host.Reset();
        Register();
        Host.LoadLevel(First);
    }

    static void Loading()
    {
        var go = new GameObject("Platform");
        go.AddComponent<Platform>();
        go.AddComponent<Loading>();
    }

    public static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    // Gives a component's empty public object fields and array slots (not the hidden fields, nor those named)
    // new child objects.
    public static T Fill<T>(T c, params string[] skip) where T : Component
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (skip.Contains(f.Name) || f.IsDefined(typeof(HideInInspector))) continue;
            if (f.GetValue(c) is Array a)
                for (int i = 0; i < a.Length; i++) a.SetValue(a.GetValue(i) ?? New(c, f.FieldType.GetElementType(), f.Name + i), i);
            else if (f.GetValue(c) == null)
                f.SetValue(c, New(c, f.FieldType, f.Name));
        }
        return c;
    }

    static object New(Component parent, Type type, string name)
    {
        if (type == typeof(GameObject)) return Child(parent, name);
        if (type == typeof(Transform)) return Child(parent, name).transform;
        return typeof(Component).IsAssignableFrom(type) ? Child(parent, name).AddComponent(type) : null;
    }
}
