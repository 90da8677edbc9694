/*
 * Base type for checks that pass or fail for a given Interactor.
 */
using UnityEngine;

public abstract class Condition : CollectionItem
{
    public abstract bool Check(Interactor interactor);
}
