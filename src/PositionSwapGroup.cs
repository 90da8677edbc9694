/*
 * Makes a group of objects fade out and trade places. Each object is wrapped in a
 * FadingObjectSwaping, which fades its sprite (through GlobalColor when one is present) to zero.
 * It then swaps positions with another fully faded object, and both fade back in. On enable, the
 * wrappers are ordered by distance to the object tagged Player, and percentage limits fading to
 * the nearest share of them. Fade durations are drawn at random from a range that OnProgressUpdate
 * moves from `from` toward `to`, and OnDisable restores the recorded positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class PositionSwapGroup : ProgressiveBehaviour
{
    public Transform[] objs;
    [Header("Swap delta time range")]
    public Vector2 from, to;

    [Range(0f, 1f)]
    public float percentage;

    private Vector3[] m_originPositions;
    [HideInInspector]
    public List<FadingObjectSwaping> fadingObjects;

    [HideInInspector]
    public Vector2 m_currentDeltatTimeRange;
    [Range(0f, 1f)]
    public float debug_progress;
    public bool debugCleanList;




    void Reset()
    {
        // Fills objs with the direct children in hierarchy order.
        this.objs = new Transform[this.transform.childCount];
        int i = 0;
        foreach (Transform child in this.transform)
        {
            this.objs[i] = child;
            i++;
        }
    }

    void Awake()
    {
        this.fadingObjects = new List<FadingObjectSwaping>(this.objs.Length);
        this.m_originPositions = new Vector3[this.objs.Length];
        for (int i = 0; i < this.objs.Length; i++)
        {
            // Positions are stored in objs order, so m_originPositions lines up with objs, not
            // with the sorted wrapper list.
            this.m_originPositions[i] = this.objs[i].position;   
            this.fadingObjects.Add(new FadingObjectSwaping(this, this.objs[i], i));    
        }
        this.m_currentDeltatTimeRange = this.from;

    }



    void OnEnable(){
        //Set index
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        for (int i = 0; i < this.fadingObjects.Count; i++)
        {
            this.fadingObjects[i].distanceAtStart = Vector3.Distance(this.fadingObjects[i].transform.position, player.position);
        }
        // Ascending sort by distance, then renumbering, makes each wrapper's index its rank (0 =
        // nearest) and also its position in the list, which Swap relies on.
        this.fadingObjects.Sort((FadingObjectSwaping a, FadingObjectSwaping b) =>{
            return a.distanceAtStart.CompareTo(b.distanceAtStart);
        });

        for (int i = 0; i < this.fadingObjects.Count; i++)
        {
            this.fadingObjects[i].index = i;
        }            

    }
    void OnDisable()
    {
        for (int i = 0; i < this.objs.Length; i++)
        {
            // Entries destroyed since Awake are skipped.
            if(this.objs[i] == null)
                continue;
            this.objs[i].position = this.m_originPositions[i];   
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < this.fadingObjects.Count; i++)
        {
            this.fadingObjects[i].Update();
        }
    }

    protected override void OnProgressUpdate(float progress)
    {
        // Vector2.Lerp clamps progress to 0..1. For example, from (1,2), to (3,6) and progress 0.5
        // give a range of (2,4).
        this.m_currentDeltatTimeRange = Vector2.Lerp(this.from, this.to, progress);
    }

    void OnDrawGizmosSelected()
    {
        // An inspector toggle used as a button. While the object is selected and its gizmos draw,
        // it drops null entries from objs and switches itself off.
        if(this.debugCleanList)
        {
            this.debugCleanList = false;
            List<Transform> transforms = new List<Transform>();
            for (int i = 0; i < this.objs.Length; i++)
            {
                if(this.objs[i] != null)
                    transforms.Add(this.objs[i]);
            }

            this.objs = transforms.ToArray();
        }
    }
}


/// <summary>
/// A plain class, not a component. Each instance advances only when the owning group's Update calls
/// it.
/// </summary>
public class FadingObjectSwaping
{
    public float distanceAtStart;

    public Transform transform;
    public SpriteRenderer renderer;
    public GlobalColor colorManager;
    public float targetAlpha;
    public float index;
    private PositionSwapGroup owner;

    public float startingAlpha = 1f;
    private float fadingSpeed = 0.1f;


    public FadingObjectSwaping(PositionSwapGroup _owner, Transform _transform, int _index)
    {
        this.owner = _owner;
        this.transform = _transform;
        this.index = _index;
        this.renderer = this.transform.GetComponent<SpriteRenderer>();
        if(this.renderer == null)
            this.renderer = this.transform.GetComponentInChildren<SpriteRenderer>();

        if(this.renderer == null)
        {
            Debug.LogError("No renderer on swapping object", this.transform);
        }

        this.colorManager = this.renderer.GetComponent<GlobalColor>();
        // When a GlobalColor sits on the renderer's object, alpha is read and written through its
        // startAlpha rather than the renderer color.
        this.startingAlpha = this.colorManager == null ? renderer.color.a : this.colorManager.startAlpha;
        this.targetAlpha = this.startingAlpha;

        this.SetFadingSpeed();

    }

    /// <summary>
    /// Lets a wrapper be used wherever a SpriteRenderer is expected.
    /// </summary>
    public static implicit operator SpriteRenderer(FadingObjectSwaping f)
    {
        return f.renderer;
    }

    public float alpha
    {
        get
        {
            return this.colorManager ? this.colorManager.startAlpha : this.renderer.color.a;
        }
        set
        {

            if(this.colorManager)
            {
                this.colorManager.startAlpha = value;
            }
            else
            {
                this.renderer.color = new Color(this.renderer.color.r, this.renderer.color.g, this.renderer.color.b, value);
            }
        }
    }

    public void Update()
    {
        // An object fades out only when it rests fully visible (alpha equals both target and
        // start) and ranks within the percentage.
        if(this.alpha == this.targetAlpha && this.alpha == this.startingAlpha && this.IsInPercentage())
        {
            this.targetAlpha = 0f;
        }
        

        if(this.alpha != this.targetAlpha)
        {
            this.SetFadingSpeed();
            // The speed is re-rolled every frame while fading, so the pace varies. With durations
            // around 2 s the step is about 0.5 alpha per second.
            this.alpha = Mathf.MoveTowards(this.alpha, this.targetAlpha, this.fadingSpeed * Time.deltaTime);
            if(this.alpha == this.targetAlpha)
            {
                this.OnEndFading();
            }
        }
    }

    public void OnEndFading()
    {
        // Only reaching zero triggers a swap. Finishing a fade-in leaves the object idle until the
        // next check.
        if(this.targetAlpha == 0f)
        {
            this.Swap();
        }
    }

    public void Swap()
    {
        for (int i = 0; i < this.owner.fadingObjects.Count; i++)
        {
            if(i == this.index)
                continue;
            // A partner must be fully faded and still targeting zero, meaning it finished fading
            // out and found no partner of its own. If none exists, this object waits at zero and
            // becomes the partner for the next one to finish.
            if(this.owner.fadingObjects[i].alpha != 0f)
                continue;
            if(this.owner.fadingObjects[i].targetAlpha != 0f)
                continue;

            Vector3 p = this.transform.position;
            this.transform.position = this.owner.fadingObjects[i].transform.position;
            this.owner.fadingObjects[i].transform.position = p;
            this.targetAlpha = this.startingAlpha;
            this.owner.fadingObjects[i].targetAlpha = this.owner.fadingObjects[i].startingAlpha;
            break;
        }

        
    }

    public bool IsInPercentage()
    {
        if(this.owner.percentage == 1f) return true;

        // For example, with 10 objects and percentage 0.5, (index + 1) / 10 < 0.5 holds for
        // indexes 0 to 3, so only the four nearest fade.
        return (this.index + 1f) / this.owner.fadingObjects.Count < this.owner.percentage;
    }
    public void SetFadingSpeed()
    {
        //Set new speed
        this.fadingSpeed = 1f / Random.Range(this.owner.m_currentDeltatTimeRange.x, this.owner.m_currentDeltatTimeRange.y);        
    }
}
