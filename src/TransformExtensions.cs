/*
 * Transform hierarchy helpers for walking up to the root, resetting local values, finding a
 * descendant by name and applying a layer to a whole subtree. All of them recurse over parent or
 * child links.
 */
using System;
using UnityEngine;

public static class TransformExtensions
{

    /// <summary>
    /// Returns the parent recursivly
    /// </summary>
    /// <param name="transform"></param>
    /// <returns></returns>
    public static Transform GetParentRecursively(this Transform transform)
    {
        // Climbs one parent per call until there is none, so a root transform returns itself.
        if (transform.parent)
            return GetParentRecursively(transform.parent);
        return transform;
    }

    /// <summary>
    /// Reset transform position and so one
    /// </summary>
    /// <param name="transform"></param>
    public static void Reset(this Transform transform)
    {
        // Only local values change, so the world placement still follows the parent.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

    }

    /// <summary>
    /// find in all of the children recursivly
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="name"></param>
    /// <param name="toLower">set name to lower case</param>
    /// <returns></returns>
    public static Transform FindRecursivly(this Transform transform, string name, bool toLower = false)
    {
        // The query is lowered here and again in each recursive call, which leaves it unchanged.
        if (toLower)
            name = name.ToLower();
        Transform child;
        string transformName = string.Empty;
        // Direct children are checked before any deeper level, so a child named "Hand" wins over a
        // grandchild with the same name. Deeper levels are then searched depth-first, one child at
        // a time.
        foreach (Transform chld in transform)
        {
            transformName = toLower ? chld.name.ToLower() : chld.name;
            if (transformName == name)
                return chld;
        }
        foreach (Transform chld in transform)
        {
            child = chld.FindRecursivly(name, toLower);
            if (child)
                return child;
        }
        // Returns null when no descendant matches; the transform itself is never compared.
        return null;
    }

    /// <summary>
    /// Set game object and all it's children to the given layer
    /// </summary>
    /// <param name="target"></param>
    /// <param name="layer"></param>
    public static void SetLayerRecursivly(this GameObject target, int layer)
    {
        target.transform.SetLayerRecursivly(layer);
    }

    /// <summary>
    /// set transform and all it's children to the given layer
    /// </summary>
    /// <param name="target"></param>
    /// <param name="layer"></param>
    public static void SetLayerRecursivly(this Transform target, int layer)
    {
        // Sets this object's layer first, then recurses into each child's subtree in child order.
        target.gameObject.layer = layer;
        foreach (Transform child in target)
        {
            child.SetLayerRecursivly(layer);
        }
    }
}
