/*
 * Each frame, casts a ray one unit straight down against mask. When the hit collider's layer name
 * differs from the last reported one, it stores that layer index and raises onAreaChanged with the
 * name.
 */
using UnityEngine;

public class AreaListener : MonoBehaviour
{
    public event System.Action<string> onAreaChanged;
    public LayerMask mask;

    private int m_currentLayer;
    public int currentLayer {  get { return m_currentLayer; } }
    /// <summary>
    /// Starts empty, so the first hit on a named layer is reported.
    /// </summary>
    private string m_last = string.Empty;

    void Update()
    {
        RaycastHit hit;
        Ray ray = new Ray(transform.position, Vector3.down);
        // A frame with no hit changes nothing, so the last area stays current while airborne.
        if (Physics.Raycast(ray, out hit, 1.0f, mask))
        {
            string newLayer = LayerMask.LayerToName(hit.collider.gameObject.layer);
            if (!m_last.Equals(newLayer))
            {
                m_currentLayer = LayerMask.NameToLayer(newLayer);
                if (onAreaChanged != null)
                    onAreaChanged(newLayer);
                m_last = newLayer;
            }
        }
    }
}
