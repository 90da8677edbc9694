/*
 * Tilts this object so its up axis follows its recent motion, in edit mode as well as play mode.
 * It keeps up to history distinct positions and sums the steps between them. It then sets
 * transform.up to the normalized cross product of that travel direction with forward; while that
 * product is zero (no travel, or travel along forward) it keeps its tilt.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class VoyagePaperInclinator : MonoBehaviour
{
    public int history = 5;

    float rotation;

    List<Vector3> previousPos = new List<Vector3>();

    Vector3 normal = Vector3.zero;

    // Update is called once per frame
    void Update()
    {
        if (previousPos.Count < history - 1 || transform.position != previousPos[previousPos.Count-1])
            previousPos.Add(transform.position);

        if (previousPos.Count > history)
            previousPos.RemoveAt(0);

        if (previousPos.Count < 2)
            return;

        Vector3 dir = Vector3.zero;
        // The summed steps telescope to the newest position minus the oldest.
        for (int i = 0; i < previousPos.Count - 1; i++)
        {
            dir += previousPos[i + 1] - previousPos[i];
        }
        normal = Vector3.Cross(dir, transform.forward).normalized;  
        normal = normal.normalized;
        if (normal == Vector3.zero)
            return;
        transform.up = normal;

        rotation = Mathf.Asin(normal.y) * Mathf.Rad2Deg - 90;
    }

    void OnDrawGizmos ()
    {
        Gizmos.DrawLine(transform.position, transform.position + normal);
    }
}
