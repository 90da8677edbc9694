/// <summary>
/// Attribute for mesh renderer material.
/// This attribute create a dropdown.
/// </summary>
public sealed class MeshRendererMaterialAttribute : MeshRendererBaseAttribute
{
}
