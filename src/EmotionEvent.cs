/// <summary>
/// Abstract item whose OnValueChanged hook does nothing unless a subclass overrides it.
/// </summary>
public abstract class EmotionEvent : CollectionItem
{
    public virtual void OnValueChanged(float value)
    {
    }
}
