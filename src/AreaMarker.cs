using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AreaMarker : MonoBehaviour
{
    [Header("Automaticly done")]
    public AreaManager areaManager;
    
    [Header("The type of the area (?)")]
    [Tooltip("You can have multiples markers for one type of area, for example, you can have 2 or 3 marker for the beach, to have multiple beach zones in the level, they will all be linked to the same audioSource")]
    public string areaType = "Beach";

    public float radius = 5f;

    [Header("The curve (?)")]
    [Tooltip("With this, you can kinda modify the crossfade.\n\nWhen the player is exactly in the center of the sphere, the volume will be equal to the value of the curve at x=1. Oppositly, when the player is at the edge, the volume is equal to x=0.\n\nIn this example, I've made a curve to have a large area when the volume if at max, and is start to decrease when the player goes to 75% of the outside area.\n\nTo explain with numbers, lets take a spere of radius 100, if the player is at 75m from the center, the volume will be the maximum, but if he walk away, it will decrease, until it get to 0, at 100m\n\nNote that the numbers I used are valid only with the version I made, you can do the numbers you want, and the crossfade you prefere.\n\nThe sphere get more opaque the more the player goes in the the center (editor only)")]
    public AnimationCurve progressAdjustment = AnimationCurve.Linear(0, 0, 1, 1);

    [Header("Editor only")]
    public Color GizmoColor = new Color(1, 1, 1, 0.5f);
    public int visualResolution = 64;
    void OnValidate()
    {
        if (visualResolution < 1) { visualResolution = 1; }
    }

    void Reset()
    {
        areaManager = FindObjectOfType<AreaManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // used to find a volume, for anybody calling it from any where if they need a volume
    public float GetValue(Vector3 position)
    {
        float dist = Vector3.Distance(transform.position, position);
        if (dist > radius)
        {
            return 0;
        }
        float diff = Mathf.InverseLerp(0, radius, dist);

        return progressAdjustment.Evaluate(1 - diff);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    

    public void SetSize(float targetSize)
    {
        StopAllCoroutines();
        radius = targetSize;
    }

    public void SetSize(float targetSize, float time)
    {
        StopAllCoroutines();
        if (time == 0)
        {
            radius = targetSize;
        }
        StartCoroutine(SetSizeTimer(targetSize, time));
    }

    IEnumerator SetSizeTimer(float targetSize, float time)
    {
        // The timer
        float timer = time;

        // Determine the differencial quantity of size between the current size and the needed size
        float diff = Mathf.Abs(radius - targetSize);

        // While the timer is over 0
        while (timer > 0)
        {
            // Removing the time passed since the last frame
            timer -= Time.deltaTime;

            // Will wait until next frame
            yield return null;

            // Move the sphere toward the point
            radius = Mathf.MoveTowards(radius, targetSize, (Time.deltaTime * diff) / time);
        }
    }
}
