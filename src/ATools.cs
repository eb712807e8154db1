using System.Collections.Generic;
using UnityEngine;

public static class ATools
{
    /// <summary>
    /// Children are detached at once, so the parent is empty before Destroy takes effect.
    /// </summary>
    public static void RemoveAllChildren(Transform parent)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            children.Add(parent.GetChild(i));
        }

        foreach (Transform child in children)
        {
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }
}
