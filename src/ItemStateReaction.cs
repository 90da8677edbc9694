/// <summary>
/// Changes the state of a specific Item, chosen in the inspector, rather than the one the
/// interactor holds.
/// </summary>
public class ItemStateReaction : DelayedReaction
{
    public Item item;
    [HashAttribute("stateName")]
    public int stateHash;

    private void Reset()
    {
        item = transform.GetNearestComponent<Item>();
    }

    protected override void ImmediateReaction(Interactor interactor)
    {
        item.ChangeState(stateHash);
    }
}
