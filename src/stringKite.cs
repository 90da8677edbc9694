/*
 * Moves this object once, at Start, along a named iTween path, easing in and out over time
 * seconds.
 */
using UnityEngine;

public class stringKite : MonoBehaviour
{
    public string pathName;
    public float time;
    
    void Start()
    {   

        iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(pathName), "easetype", iTween.EaseType.easeInOutSine, "time", time ));
    }

}
