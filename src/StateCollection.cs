/*
 * Non-generic subclass of ProgressiveStateArray closed over ProgressiveState, adding nothing.
 */
using UnityEngine;


public class StateCollection : ProgressiveStateArray<ProgressiveState>
{

}
