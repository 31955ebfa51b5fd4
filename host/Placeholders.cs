// Blank engine objects for the references the scene files set and no job reads in detail (art, audio, UI bits).
using System;
using System.Reflection;
using UnityEngine;

public static class Placeholders
{
    /// <summary>For every game component under root, each null public or [SerializeField] field of an engine
    /// type gets a blank object named after the field: a new child with the component, an empty child for a
    /// GameObject, a blank asset otherwise. [HideInInspector] fields, arrays and lists are left as they are.</summary>
    public static void Fill(GameObject root)
    {
        foreach (Component c in root.GetComponentsInChildren<Component>(true))
        {
            if (c.GetType().Assembly == typeof(Component).Assembly) continue;
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsDefined(typeof(HideInInspector), true) || f.IsInitOnly) continue;
                    if (f.GetValue(c) != null || !IsEngineObject(f.FieldType)) continue;
                    f.SetValue(c, Make(f.FieldType, f.Name, c.transform));
                }
        }
    }

    /// <summary>A blank asset (AudioClip, Sprite, Material, Font, ...) with the given name.</summary>
    public static T Blank<T>(string name) where T : UnityEngine.Object
    {
        T blank = (T)Activator.CreateInstance(typeof(T), true);
        blank.name = name;
        return blank;
    }

    static bool IsEngineObject(Type type)
    {
        return !type.IsAbstract && typeof(UnityEngine.Object).IsAssignableFrom(type) && type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
    }

    static UnityEngine.Object Make(Type type, string name, Transform parent)
    {
        if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
        {
            UnityEngine.Object blank = (UnityEngine.Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        if (type == typeof(GameObject)) return child;
        if (type == typeof(Transform)) return child.transform;
        return child.AddComponent(type);
    }
}
