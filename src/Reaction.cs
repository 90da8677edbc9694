/*
 * Base for effects. Init runs the subclass's SpecificInit, and React runs ImmediateReaction only
 * when IsValid, which is true by default, accepts the interactor.
 */
using UnityEngine;

public abstract class Reaction : CollectionItem
{
    public void Init()
    {
        SpecificInit();
    }

    protected virtual void SpecificInit() { }

    public void React(Interactor interactor)
    {
        if (IsValid(interactor))
            ImmediateReaction(interactor);
    }

    protected virtual bool IsValid(Interactor interactor)
    {
        return true;
    }

    protected abstract void ImmediateReaction(Interactor interactor);
}
