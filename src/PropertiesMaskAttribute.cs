using System;
using UnityEngine;

/// <summary>
/// A mask in the inspector for a list of string properties referenced by index / name.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple=false)]
public sealed class PropertiesMaskAttribute : PropertyAttribute
{
	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="PropertiesMaskAttribute"/> class.
	/// </summary>
	public PropertiesMaskAttribute()
	{
	}

	#endregion
}
