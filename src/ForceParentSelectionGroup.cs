/*
 * Component that stores one Lock or Unlock mode setting, Lock by default.
 */
using UnityEngine;

public class ForceParentSelectionGroup : MonoBehaviour
{
    public Mode mode = Mode.Lock;

    public enum Mode
    {
        Unlock,
        Lock
    }
}
