/*
 * ColliderCallbackInterface holds the tag and Transform filter lists shared by the collision and
 * trigger callback components. ComponentCallbackFunction uses them to decide whether a given
 * collider should raise an event. If any ignore list has entries, the accept lists are not
 * consulted and the collider passes unless it matches an ignore entry. Otherwise it passes if it
 * matches an accept entry, or if both accept lists are empty. With affectToParent set, matching
 * uses the Transform array returned by getParents instead of just the collider's own transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColliderCallbackInterface : MonoBehaviour
{
    public string[] ignoreTags;
    public string[] acceptTags;
    public Transform[] ignoreTransforms;
    public Transform[] acceptTransforms;
    public bool affectToParent;
}

public static class ComponentCallbackFunction
{
    /// <summary>
    /// Example: ignoreTags {"Enemy"} and acceptTags {"Player"}. An untagged collider still passes,
    /// because the ignore branch returns true for anything not tagged "Enemy".
    /// </summary>
    public static bool isInvokable(ColliderCallbackInterface callbackComponent, Collider2D coll)
    {
        var ignoreTrans = callbackComponent.ignoreTransforms;
        var acceptTrans = callbackComponent.acceptTransforms;
        var ignoreTags = callbackComponent.ignoreTags;
        var acceptTags = callbackComponent.acceptTags;
        Transform[] parentsTrans;
        if (callbackComponent.affectToParent)
            parentsTrans = coll.transform.getParents(null);
        else
            parentsTrans = new Transform[] { coll.transform };
        string[] tags = getTags(parentsTrans);
        if ((ignoreTrans != null && ignoreTrans.Length > 0) || (ignoreTags != null && ignoreTags.Length > 0))
        {
            if (ignoreTrans != null && ignoreTrans.Length > 0)
                if (isCollide(ignoreTrans, parentsTrans))
                    return false;
            if (ignoreTags != null && ignoreTags.Length > 0)
                if (isExist(tags, ignoreTags))
                    return false;
            return true;
        }
        else
        {
            bool isTransformExist = acceptTrans != null && acceptTrans.Length > 0;
            bool isTagExist = acceptTags != null && acceptTags.Length > 0;
            if (isTransformExist)
                if (isCollide(acceptTrans, parentsTrans))
                    return true;
            if (isTagExist)
                if (isExist(tags, acceptTags))
                    return true;
            if (!isTransformExist && !isTagExist)
                return true;
        }
        // Reached only when some accept list has entries and none of them match.
        return false;
    }

    /// <summary>
    /// Returns true if any element of list1 is the same object as any element of list2; a null list
    /// gives false.
    /// </summary>
    public static bool isCollide(Transform[] list1, Transform[] list2)
    {
        if (list1 == null || list2 == null)
            return false;
        foreach (var t1 in list1)
            foreach (var t2 in list2)
                if (t1 == t2)
                    return true;
        return false;
    }

    /// <summary>
    /// Empty tags are skipped, so the result may be shorter than the input.
    /// </summary>
    public static string[] getTags(Transform[] transforms)
    {
        List<string> tags = new List<string>();
        foreach (var t in transforms)
            if (t.tag != null && t.tag.Length > 0)
                tags.Add(t.tag);
        return tags.ToArray();
    }

    /// <summary>
    /// A null, empty or whitespace-only tag never matches.
    /// </summary>
    public static bool isExist(string tag, Transform[] list)
    {
        if (list == null ||
            tag == null || tag.Trim().Length == 0)
            return false;

        foreach (var t in list)
            if (t.tag.Equals(tag))
                return true;
        return false;
    }

    public static bool isExist(string tag, string[] list)
    {
        if (list == null ||
            tag == null || tag.Trim().Length == 0)
            return false;

        foreach (var t in list)
            if (t.Equals(tag))
                return true;
        return false;
    }

    /// <summary>
    /// True as soon as any tag in tags1 appears in list; an empty tags1 gives false.
    /// </summary>
    public static bool isExist(string[] tags1, string[] list)
    {
        foreach (var l1 in tags1)
            if (isExist(l1, list))
                return true;
        return false;
    }
}
