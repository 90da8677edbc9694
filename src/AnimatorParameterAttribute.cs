/*
 * Field attribute pairing an animator property name with a parameter type, so a drawer can offer
 * only that animator's parameters of the requested type. The one-argument constructor uses the
 * base default property name "animator". The two-argument form names the property explicitly. Both
 * constructors set the type, which cannot change afterwards.
 */
using UnityEngine;

/// <summary>
/// Attribute for animator parameters.
/// This attribute create a dropdown.
/// </summary>
public sealed class AnimatorParameterAttribute : AnimatorBaseAttribute
{
	/// <summary>
	/// Exposed only through the read-only type property below.
	/// </summary>
	private AnimatorControllerParameterType m_type;

	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="AnimatorParameterAttribute"/> class.
	/// </summary>
	/// <param name="type">The animator type of the parameter.</param>
	public AnimatorParameterAttribute(AnimatorControllerParameterType type)
	{
		m_type = type;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AnimatorParameterAttribute"/> class.
	/// </summary>
	/// <param name="animatorPropertyName">The property name of the animator.</param>
	/// <param name="type">The animator type of the parameter</param>
	public AnimatorParameterAttribute(string animatorPropertyName, AnimatorControllerParameterType type)
		: base(animatorPropertyName)
	{
		m_type = type;
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Gets the type of the parameter.
	/// </summary>
	/// <value>The type of the parameter.</value>
	public AnimatorControllerParameterType type
	{
		get
		{
			return m_type;
		}
	}

	#endregion
}
