/*
 * Base for reactions to ground-area changes: Reset fills listener through GetNearestComponent, and
 * Start subscribes the subclass's OnAreaChanged.
 */
using UnityEngine;

public abstract class AreaEvent : MonoBehaviour
{
    public AreaListener listener;

    protected abstract void OnAreaChanged(string areaName);

    protected virtual void Reset()
    {
        listener = transform.GetNearestComponent<AreaListener>();
    }

    void Start()
    {
        listener.onAreaChanged += OnAreaChanged;
    }
}
