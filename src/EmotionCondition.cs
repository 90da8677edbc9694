/*
 * Compares one emotion, looked up by hash, against a 0–100 threshold using the scene's
 * EmotionCollection. Init finds that collection, and Check depends on it.
 */
using UnityEngine;

public class EmotionCondition : Condition
{
    public string emotion;
    /// <summary>
    /// Check uses this hash, not the emotion string; the string only feeds ToString.
    /// </summary>
    public int hash;

    public enum Comparator
    {
        GreaterThan,
        LessThan,
    }

    public Comparator comparator;
    [Range(0, 100)] public int value;

    private EmotionCollection m_emotionCollection;

    public override void Init()
    {
        m_emotionCollection = FindObjectOfType<EmotionCollection>();
    }

    public override bool Check(Interactor interactor)
    {
        switch (comparator)
        {
            case Comparator.GreaterThan:
                return m_emotionCollection.IsStateGreaterThan(hash, value);
            case Comparator.LessThan:
                return m_emotionCollection.IsStateLessThan(hash, value);
        }
        // Reached only for a comparator value outside the two listed ones.
        return false;
    }

    public override string ToString()
    {
        string s = string.Empty;
        if (string.IsNullOrEmpty(emotion) == false) s += emotion + " " + comparator + " " + value;
        return s;
    }
}
