/*
 * Initializes the achievements platform one second after Start and deinitializes it when this
 * object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsManager : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        AchievementsPlatform.instance.Initialize();
    }

    void OnDestroy()
    {
        AchievementsPlatform.instance.Deinitialize();
    }
}
