/*
 * The contract for reveal animations: the target transforms, and revealing one of them by index.
 */
using UnityEngine;

public abstract class RevealAnimationManager : MonoBehaviour
{
    public abstract Transform[] GetTransforms();

    public abstract void RevealObjectAtIndex(int index);
}
