/*
 * On Awake, moves this object under parent; a null parent makes it a root object.
 */
using UnityEngine;

public class SetParentOnAwake : MonoBehaviour
{
    public Transform parent;

    private void Awake()
    {
        transform.SetParent(parent);
    }
}
