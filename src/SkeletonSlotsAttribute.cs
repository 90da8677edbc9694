/// <summary>
/// Attribute for skeleton slots.
/// This attribute create a dropdown.
/// </summary>
public class SkeletonSlotsAttribute : SkeletonRendererBaseAttribute
{
}
