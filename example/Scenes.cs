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

    // Gives a component's empty public object fields (not the hidden ones, nor those named) new child objects.
    public static T Fill<T>(T c, params string[] skip) where T : Component
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (skip.Contains(f.Name) || f.IsDefined(typeof(HideInInspector))) continue;
            if (f.FieldType.IsArray && f.GetValue(c) is Array a && f.FieldType.GetElementType() == typeof(GameObject))
                for (int i = 0; i < a.Length; i++) a.SetValue(a.GetValue(i) ?? Child(c, f.Name + i), i);
            else if (f.GetValue(c) == null && f.FieldType == typeof(GameObject))
                f.SetValue(c, Child(c, f.Name));
            else if (f.GetValue(c) == null && f.FieldType == typeof(Transform))
                f.SetValue(c, Child(c, f.Name).transform);
            else if (f.GetValue(c) == null && typeof(Component).IsAssignableFrom(f.FieldType))
                f.SetValue(c, Child(c, f.Name).AddComponent(f.FieldType));
        }
        return c;
    }
}
