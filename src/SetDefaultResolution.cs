/*
 * On Start, disables screen sleep and runs a coroutine that switches to the first listed
 * resolution in fullscreen. After four frames it picks the entry counted back from the end by
 * resolutionIndex.
 */
using System.Collections;
using UnityEngine;
public class SetDefaultResolution : MonoBehaviour
{
    public int resolutionIndex;
    public bool fullscreen;

    void Start()
    {
        SetStartingResolution();
    }

    public void SetStartingResolution()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        StartCoroutine(WaitOneFrame());
    }

    IEnumerator WaitOneFrame()
    {
		SetResolution(0, true);
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		// Index 0 selects the last entry. With 10 resolutions, resolutionIndex 2 gives 7, and
		// values past the list clamp to 0.
		var resolutionIndexClamped = Mathf.Clamp(Screen.resolutions.Length - resolutionIndex - 1, 0, Screen.resolutions.Length - 1);
        SetResolution(resolutionIndexClamped, true);
    }

    void SetResolution(int index, bool fullscreen = true)
    {
        SetResolution(Screen.resolutions[index], fullscreen);
    }

    void SetResolution(Resolution res, bool _fullscreen = true)
    {
        Screen.SetResolution(res.width, res.height, _fullscreen);
    }

}
