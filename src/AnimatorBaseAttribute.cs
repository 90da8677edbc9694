/// <summary>
/// Abstract attribute of type component.
/// </summary>
public abstract class AnimatorBaseAttribute : ComponentAttribute
{
	#region Constructor
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AnimatorBaseAttribute"/> class.
	/// </summary>
	public AnimatorBaseAttribute()
		: base("animator")
	{
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AnimatorBaseAttribute"/> class.
	/// </summary>
	/// <param name="animatorPropertyName">An animator property.</param>
	public AnimatorBaseAttribute(string animatorPropertyName)
		: base(animatorPropertyName)
	{
	}
	
	#endregion
}
