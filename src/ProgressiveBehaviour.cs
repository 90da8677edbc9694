/*
 * Every assignment to progress, even an unchanged one, is stored and then passed to the subclass's
 * OnProgressUpdate.
 */
using UnityEngine;

public abstract class ProgressiveBehaviour : MonoBehaviour
{
    float m_progress = 0f;

    public float progress
    {
        get { return m_progress; }
        set
        {
            m_progress = value;
            OnProgressUpdate(m_progress);
        }
    }

    protected abstract void OnProgressUpdate(float progress);
}
