using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Shortcuts for creating, finding and copying scene objects.
/// </summary>
public static class UniGOFunc
{
    public static Transform Instantiate(Transform original)
    {
        return Object.Instantiate(original);
    }

    public static Transform Instantiate(Transform original, Transform parent)
    {
        return Object.Instantiate(original, parent);
    }

    public static Transform Instantiate(Transform original, Vector3 position, Quaternion rotation, Transform parent)
    {
        return Object.Instantiate(original, position, rotation, parent);
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Component
    {
        return Object.Instantiate(original, parent);
    }

    /// <summary>
    /// The transform itself or its nearest ancestor holding a component of type; null if none does.
    /// </summary>
    public static Transform getParent(Transform transform, Type type)
    {
        for (Transform current = transform; current != null; current = current.parent)
        {
            if (current.GetComponent(type) != null)
                return current;
        }
        return null;
    }

    /// <summary>
    /// The canvas drawn on top: the highest sortingOrder in the scene.
    /// </summary>
    public static Canvas uppderCanvas()
    {
        Canvas upper = null;
        foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
        {
            if (upper == null || canvas.sortingOrder > upper.sortingOrder)
                upper = canvas;
        }
        return upper;
    }

    public static GameObject[] getAllChildren(GameObject gameObject)
    {
        Transform parent = gameObject.transform;
        GameObject[] children = new GameObject[parent.childCount];
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = parent.GetChild(i).gameObject;
        }
        return children;
    }

    public static GameObject[] getAllGameObjectbyTags(string[] tags)
    {
        List<GameObject> objects = new List<GameObject>();
        foreach (string tag in tags)
        {
            objects.AddRange(GameObject.FindGameObjectsWithTag(tag));
        }
        return objects.ToArray();
    }

    /// <summary>
    /// Adds a component of the same type to destination and copies the fields of the component's
    /// own classes; the engine's base classes are left out.
    /// </summary>
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        for (Type current = type; current != typeof(MonoBehaviour) && current != typeof(Behaviour) && current != typeof(Component); current = current.BaseType)
        {
            foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                field.SetValue(copy, field.GetValue(original));
            }
        }
        return (T)copy;
    }

    /// <summary>
    /// The transform and its ancestors, nearest first, stopping before until (null: up to the root).
    /// </summary>
    public static Transform[] getParents(this Transform transform, Transform until)
    {
        List<Transform> parents = new List<Transform>();
        for (Transform current = transform; current != null && current != until; current = current.parent)
        {
            parents.Add(current);
        }
        return parents.ToArray();
    }
}
