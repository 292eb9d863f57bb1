using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers on Unity objects. isNull and isNotNull use Unity's equality, so a destroyed object
/// counts as null.
/// </summary>
public static class UnityObjectExtension
{
    public static bool isNull(this Object obj)
    {
        return obj == null;
    }

    public static bool isNotNull(this Object obj)
    {
        return obj != null;
    }

    public static T addOrGetComponent<T>(this GameObject go) where T : Component
    {
        var component = go.GetComponent<T>();
        return component != null ? component : go.AddComponent<T>();
    }

    /// <summary>
    /// The descendants carrying the tag, without looking below a match (so none of them lies
    /// inside another).
    /// </summary>
    public static List<Transform> getChildWithTag(this Transform t, string tag)
    {
        var found = new List<Transform>();
        foreach (Transform child in t)
        {
            if (child.gameObject.tag == tag) found.Add(child);
            else found.AddRange(child.getChildWithTag(tag));
        }
        return found;
    }

    /// <summary>
    /// The nearest descendants carrying T, in hierarchy order, inactive ones included; the root
    /// itself and anything below a match are left out.
    /// </summary>
    public static List<T> getFirstGenDescendantComponents<T>(this GameObject go) where T : Component
    {
        var found = new List<T>();
        foreach (Transform child in go.transform)
        {
            var component = child.GetComponent<T>();
            if (component != null) found.Add(component);
            else found.AddRange(child.gameObject.getFirstGenDescendantComponents<T>());
        }
        return found;
    }
}
