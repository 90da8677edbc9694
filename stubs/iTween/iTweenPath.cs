// Stand-in for iTween's iTweenPath: a named list of world-space nodes that GetPath finds among the active paths.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    public static Vector3[] GetPath(string requestedName)
    {
        foreach (iTweenPath path in Object.FindObjectsOfType<iTweenPath>())
            if (string.Equals(path.pathName, requestedName, StringComparison.OrdinalIgnoreCase)) return path.nodes.ToArray();
        Debug.LogError("iTweenPath: no active path named '" + requestedName + "'.");
        return null;
    }
}
