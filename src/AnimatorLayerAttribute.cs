/// <summary>
/// Attribute for animator layer.
/// This attribute create a dropdown.
/// </summary>
public sealed class AnimatorLayerAttribute : AnimatorBaseAttribute
{
}
