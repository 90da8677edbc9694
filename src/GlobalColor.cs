/*
 * Applies a combined tint and alpha every frame, in edit mode too, to one kind of target chosen by
 * mode: a sprite, selected Spine skeleton slots, child sprites, child UI graphics or an assigned
 * list of graphics. Other code registers ColorItem and AlphaItem entries. Colors are blended by
 * weight over startColor, and alpha is the smallest registered value, falling back to startAlpha.
 * Setup, run from Awake, resolves the targets for the current mode and empties the registered
 * lists; targets are not resolved anywhere else.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Spine.Unity;
using Spine;

[ExecuteInEditMode]

public class GlobalColor : MonoBehaviour
{
    

#region Helper Classes
    /// <summary>
    /// A tint request. Its weight becomes the t of Color.Lerp, so values outside 0..1 act as
    /// clamped.
    /// </summary>
    public class ColorItem
    {
        #region Public Properties
        public Color color {get; set;}
        public float weight {get; set;}
        #endregion
        public ColorItem(Color color, float weight)
        {
            this.color = color;
            this.weight = weight;
        }
    }

    /// <summary>
    /// An alpha request. When several are registered, the lowest alpha wins.
    /// </summary>
    public class AlphaItem
    {
        public float alpha {get; set;}

        public AlphaItem(float alpha)
        {
            this.alpha = alpha;
        }
    }

#endregion

#region Private Variables
    
    /// <summary>
    /// Bit i of this mask selects skeleton slot i.
    /// </summary>
    [SkeletonSlots]
    public long slots;
    private List<Slot> m_slots;

    private List<ColorItem> m_colors;
    private List<AlphaItem> m_alphas;

#endregion

#region Public Variables
    public enum Mode
    {
        Sprite, 
        SpineSkeleton, 
        SpritesChildren, 
        UIChildren, 
        UI_List,
    }

    public Mode mode = Mode.SpineSkeleton;
    public SpriteRenderer editorField;
    
    public SkeletonRenderer skeletonRenderer;

    public List<SpriteRenderer> spritesRenderers = new List<SpriteRenderer>();
    /// <summary>
    /// Aliases the first entry of spritesRenderers. The setter creates the list or its first entry
    /// when missing, then overwrites entry 0.
    /// </summary>
    public SpriteRenderer spriteRenderer
    {
        get
        {
            return spritesRenderers == null || spritesRenderers.Count == 0 ? null : this.spritesRenderers[0];
        }
        set
        {
            if(spritesRenderers == null)
                spritesRenderers = new List<SpriteRenderer>();
            if(spritesRenderers.Count == 0) spritesRenderers.Add(value);
            spritesRenderers[0] = value;
        }
    }

    public List<Graphic> graphics = new List<Graphic>();

    public Color startColor = Color.white;

    public bool useAlpha = true;
    [Range(0f, 1f)]
    public float startAlpha = 1f;

#endregion

#region MonoBehaviours

    void Reset()
    {
        // When the component is added or reset in the editor, a found SkeletonRenderer keeps Spine
        // mode; otherwise it switches to Sprite mode with a sprite renderer.
        this.skeletonRenderer = this.transform.GetNearestComponent<SkeletonRenderer>();
        
        if(!this.skeletonRenderer)
        {
            mode = Mode.Sprite;
            this.spriteRenderer = this.transform.GetNearestComponent<SpriteRenderer>();
        }
    }
    void Awake()
    {
        this.Setup();
    }

#endregion

#region Public Methods
    public void Setup()
    {
        m_colors = new List<ColorItem>();
        m_alphas = new List<AlphaItem>();
        switch(this.mode)
        {
            case Mode.SpineSkeleton:
                // The slot list is rebuilt from the mask. With no skeletonRenderer it stays empty,
                // so CheckObjects still passes and nothing is tinted.
                m_slots = new List<Slot>();      
                
                if(this.skeletonRenderer != null)
                    for (int i = 0; i < this.skeletonRenderer.Skeleton.Slots.Count; i++)
                    {
                        // For example, slots = 5 (binary 101) selects slots 0 and 2.
                        if((this.slots & (long)1 << i) != 0)
                            m_slots.Add(this.skeletonRenderer.Skeleton.Slots.Items[i]);	
                    }           
              
            break;

            case Mode.SpritesChildren:
                // GetComponentsInChildren includes this object's own renderers. Sprite and UI_List
                // modes keep the inspector-assigned references as they are.
                this.spritesRenderers = this.GetComponentsInChildren<SpriteRenderer>().ToList();
            break;

            case Mode.UIChildren:
                this.graphics = this.GetComponentsInChildren<Graphic>().ToList();
            break;
        }

        // Shows startColor at once, before the first Update.
        this.ApplyColor(this.startColor);
    }

    public void AddColor(ColorItem item)
    {
        this.m_colors.Add(item);
    }

    public void RemoveColor(ColorItem item)
    {
        this.m_colors.Remove(item);
    }

    public void AddAlpha(AlphaItem item)
    {
        this.m_alphas.Add(item);
    }

    public void RemoveAlpha(AlphaItem item)
    {
        this.m_alphas.Remove(item);
    }

    public void ForceUpdate()
    {
        // Same as Update, except that alpha is applied even when useAlpha is false.
        if(!this.CheckObjects()) return;

        Color color = this.GetFinalColor();
        this.ApplyColor(color);

        float alpha = this.CalculateAlpha();
        this.ApplyAlpha(alpha);

    }
#endregion


#region Update
    void Update()
    {
        if(!this.CheckObjects()) return;

        Color color = this.GetFinalColor();
        this.ApplyColor(color);

        // With useAlpha off, renderer alpha is left to whatever else sets it.
        if(!this.useAlpha) return;

        float alpha = this.CalculateAlpha();
        this.ApplyAlpha(alpha);
    }

    private bool CheckObjects()
    {
        switch(this.mode)
        {
            case Mode.Sprite:
                return this.spriteRenderer != null;
            case Mode.SpineSkeleton:
                // Spine mode needs only that Setup built the slot list while in this mode.
                return m_slots != null;
            case Mode.SpritesChildren:
                return this.spritesRenderers != null && this.spritesRenderers.Count != 0;

            case Mode.UIChildren:
            case Mode.UI_List:
                return this.graphics != null && this.graphics.Count != 0;
        }
        return false;
    }

#region Color
    private Color GetFinalColor()
    {
        return this.CalculateColor();
    }

    private Color CalculateColor()
    {
        if(m_colors.Count == 0) return this.startColor;

        //Apply color
        this.SortByWeight();

        Color c = Color.black;

        for (int i = 0; i < m_colors.Count; i++)
        {
            // The first item lerps from startColor toward its color. Each later item lerps from
            // the mean of the sums so far (c / i) toward its own color, and the total is averaged
            // at the end. Only rgb is accumulated. For example, white with one red item at weight
            // 0.5 gives (1, 0.5, 0.5).
            Color colorToAdd = i == 0 ? this.startColor : c / i;

            Color color = Color.Lerp(colorToAdd, m_colors[i].color, m_colors[i].weight);
            c.r += color.r;
            c.g += color.g;
            c.b += color.b;
        }
        c = c / this.m_colors.Count;

        return c;

    }

    /// <summary>
    /// Sorts in place with the largest weight first, so the strongest tint is blended over
    /// startColor first. Starting j at i only compares an item with itself, which changes nothing.
    /// </summary>
    private void SortByWeight()
    {
        for (int i = 0; i < m_colors.Count; i++)
        {
            for (int j = i; j < m_colors.Count; j++)
            {
                if(m_colors[i].weight < m_colors[j].weight)
                {
                    ColorItem intermediate = m_colors[i];
                    m_colors[i] = m_colors[j];
                    m_colors[j] = intermediate;
                }
            }
        }
    }

    /// <summary>
    /// Sprite mode keeps the renderer's current alpha and Spine slots take only rgb. The other
    /// modes assign the whole color, whose alpha ApplyAlpha then overwrites when it runs.
    /// </summary>
    private void ApplyColor(Color color){

        switch(this.mode)
        {
            case Mode.Sprite:
                color.a = this.spriteRenderer.color.a;
                this.spriteRenderer.color = color;
            break;

            case Mode.SpineSkeleton:
                for (int i = 0; i < m_slots.Count; i++)
                {
                    m_slots[i].R = color.r;	
                    m_slots[i].G = color.g;
                    m_slots[i].B = color.b;
                }
            break;
            case Mode.SpritesChildren:
                
                foreach (SpriteRenderer renderer in this.spritesRenderers)
                {
                    renderer.color = color;
                }
            break;
            case Mode.UIChildren:
            case Mode.UI_List:
                
                foreach (Graphic graphic in this.graphics)
                {
                    graphic.color = color;
                }
            break;
        }
    }
#endregion

#region Alpha
    private float CalculateAlpha()
    {
        // For example, registered alphas 0.8 and 0.3 give 0.3. Since the running minimum starts at
        // 1, values above 1 yield 1.
        if(m_alphas.Count == 0) return this.startAlpha;

        float a = 1;
        for (int i = 0; i < m_alphas.Count; i++)
        {
            a = Mathf.Min(a, this.m_alphas[i].alpha);
        }

        return a;
    }

    /// <summary>
    /// Changes only the alpha channel, keeping the tint that ApplyColor has just set.
    /// </summary>
    private void ApplyAlpha(float alpha)
    {
        switch(this.mode)
        {
            case Mode.Sprite:
                Color color = this.spriteRenderer.color;
                color.a = alpha;
                this.spriteRenderer.color = color;

            break;

            case Mode.SpineSkeleton:
                for (int i = 0; i < m_slots.Count; i++)
                {
                    m_slots[i].A = alpha;	
                }
            break;
            case Mode.SpritesChildren:
                
                foreach (SpriteRenderer renderer in this.spritesRenderers)
                {
                    Color c = renderer.color;
                    c.a = alpha;
                    renderer.color = c;
                }
            break;
            case Mode.UIChildren:
            case Mode.UI_List:

                foreach (Graphic graphic in this.graphics)
                {
                    Color c = graphic.color;
                    c.a = alpha;
                    graphic.color = c;
                }
            break;
        }
    }
#endregion

#endregion
}
