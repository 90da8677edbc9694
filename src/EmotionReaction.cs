/*
 * Shifts one emotion in the scene's EmotionCollection up or down by a fixed amount over a
 * duration.
 */
using UnityEngine;

public class EmotionReaction : Reaction
{
    /// <summary>
    /// Only '+' and '-' have an effect; any other character makes the reaction do nothing.
    /// </summary>
    public char op;
    public int value;
    [HideInInspector]
    public int emotionHash;

    private EmotionCollection m_emotionCollection;

    public float duration = 5.0f;

    protected override void SpecificInit()
    {
        // The collection is looked up once at init, so it must already exist in the scene at that
        // point.
        m_emotionCollection = FindObjectOfType<EmotionCollection>();
    }

    protected override void ImmediateReaction(Interactor interactor)
    {
        switch (op)
        {
            case '+':
                m_emotionCollection.AnimateState(emotionHash, value, duration);
                break;

            // The value is negated, so a value of 3 becomes -3 before it is passed to
            // AnimateState.
            case '-':
                m_emotionCollection.AnimateState(emotionHash, -value, duration);
                break;
        }
    }
}
