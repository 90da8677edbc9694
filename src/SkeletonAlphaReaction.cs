/*
 * Sets the alpha of selected Spine skeleton slots, either all at once or one slot per reaction in
 * queue order. SpecificInit turns the `slots` bitmask into a list of slot objects, shuffling it
 * once when queue and randomize are both on. ImmediateReaction then walks that list with an index
 * that only grows.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using System;

public class SkeletonAlphaReaction : DelayedReaction
{
    public SkeletonRenderer skeletonRenderer;
    /// <summary>
    /// Bit i selects slot index i. For example, 0b1010 selects slots 1 and 3.
    /// </summary>
    [SkeletonSlots]
    public long slots;
    public float value;

    public bool queue;
    [ConditionalHide("queue", hideInInspector = true)]
    public bool randomize;

    /// <summary>
    /// Next slot to change in queue mode.
    /// </summary>
    private int m_index = 0;
    private List<Spine.Slot> m_slots;

    private void Reset()
    {
        skeletonRenderer = transform.GetNearestComponent<SkeletonRenderer>();
    }

    /// <summary>
    /// The skeleton must already be available when init runs, since the mask is read against its
    /// slot list.
    /// </summary>
    protected override void SpecificInit()
    {
        m_slots = new List<Spine.Slot>();
        for (int i = 0; i < skeletonRenderer.Skeleton.Slots.Count; ++i)
        {
            if ((slots & (1L << i)) != 0)
            {
                m_slots.Add(skeletonRenderer.Skeleton.Slots.Items[i]);
            }
        }

        // Shuffling once at init fixes a random order for the whole queue.
        if (queue && randomize)
        {
            m_slots.Shuffle();
        }
    }

    protected override void ImmediateReaction(Interactor interactor)
    {
        if (queue)
        {
            // After every queued slot has been changed, further reactions do nothing, because the
            // index is never reset.
            if (m_index >= m_slots.Count)
                return;

            m_slots[m_index].A = value;
            ++m_index;
        }
        else
        {
            for (int i = 0; i < m_slots.Count; ++i)
            {
                m_slots[i].A = value;
            }
        }
    }

    public override string ToString()
    {
        string name = string.Empty;
        if (skeletonRenderer)
            name += skeletonRenderer.name;
        return name;
    }
}
