/// <summary>
/// Abstract class attribute for mesh renderer.
/// </summary>
public abstract class MeshRendererBaseAttribute : ComponentAttribute
{
	#region Constructor
	
	/// <summary>
	/// Initializes a new instance of the <see cref="MeshRendererBaseAttribute"/> class.
	/// </summary>
	public MeshRendererBaseAttribute()
		: base("meshRenderer")
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="MeshRendererBaseAttribute"/> class.
	/// </summary>
	/// <param name="meshRendererPropertyName">The property name of the meshRenderer.</param>
	public MeshRendererBaseAttribute(string meshRendererPropertyName)
		: base(meshRendererPropertyName)
	{
	}
	
	#endregion
}
