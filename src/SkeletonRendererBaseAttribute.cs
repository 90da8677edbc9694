/// <summary>
/// Abstract attribute for skeleton renderer.
/// </summary>
public abstract class SkeletonRendererBaseAttribute : ComponentAttribute
{
	#region Constructor
	
	/// <summary>
	/// Initializes a new instance of the <see cref="SkeletonRendererBaseAttribute"/> class.
	/// </summary>
	public SkeletonRendererBaseAttribute()
		: base("skeletonRenderer")
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="SkeletonRendererBaseAttribute"/> class.
	/// </summary>
	/// <param name="skeletonRendererPropertyName">The property name of the skeletonRenderer.</param>
	public SkeletonRendererBaseAttribute(string skeletonRendererPropertyName)
		: base(skeletonRendererPropertyName)
	{
	}
	
	#endregion
}
