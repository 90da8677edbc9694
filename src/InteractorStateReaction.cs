/// <summary>
/// Adds valueToAdd, which may be negative, to one of the interactor's state values, chosen by hash.
/// </summary>
public class InteractorStateReaction : Reaction
{
    [HashAttribute("state")]
    public int hash;
    public int valueToAdd;

    protected override void ImmediateReaction(Interactor interactor)
    {
        interactor.states.UpdateStateValue(hash, valueToAdd);
    }
}
