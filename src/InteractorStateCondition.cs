using UnityEngine;

/// <summary>
/// Compares one of the interactor's state values against a threshold from 0 to 100.
/// </summary>
public class InteractorStateCondition : Condition
{
    public enum Comparator { GreaterThan, LessThan }
    [HashAttribute("state")]
    public int hash;
    public Comparator comparator;
    [Range(0, 100)]
    public int value;

    /// <summary>
    /// Both comparisons are strict. With a value of 50 and a state of 50, neither GreaterThan nor
    /// LessThan passes.
    /// </summary>
    public override bool Check(Interactor interactor)
    {
        switch (comparator)
        {
            case Comparator.GreaterThan:
                return interactor.states.GetStateValue(hash) > value;
            case Comparator.LessThan:
                return interactor.states.GetStateValue(hash) < value;
        }

        return false;
    }
}
