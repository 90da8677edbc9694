/*
 * Compares a ConditionCollection's reaction count with value. Symbols 0 to 3 select ==, <, >, <=,
 * and any other symbol selects >=, so symbol 2 with value 1 passes once the count reaches 2.
 */
using UnityEngine;

public class ExecutionNumberCondition : Condition
{
    [HideInInspector]
    public ConditionCollection collection;

    public int symbol;
    public uint value = 1;

    public override bool Check(Interactor interactor)
    {
        switch (symbol)
        {
            case 0: return (collection.execution == value);
            case 1: return (collection.execution < value);
            case 2: return (collection.execution > value);
            case 3: return (collection.execution <= value);
            default: return (collection.execution >= value);
        }
    }
}
