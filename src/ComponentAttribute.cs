/*
 * Base for field attributes that carry the name of another serialized property holding a
 * component, so an editor drawer can look up that component and list its choices. Subclasses
 * either supply a fixed default name or pass one through. The name is set once at construction and
 * is exposed read-only. The attribute applies only to fields, once per field, and is inherited.
 */
using System;
using UnityEngine;

/// <summary>
/// Abstract class for component attribute.
/// It will find a property of type component and get all components of type T on it
/// allowing to show available value in an editor.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public abstract class ComponentAttribute : PropertyAttribute
{
	#region Private Members

	/// <summary>
	/// Stored as given; nothing here checks that a property with this name exists.
	/// </summary>
	private string m_componentPropertyName;

	#endregion

	#region Constructor

	/// <summary>
	/// Component get or instanciate through the editor.
	/// </summary>
	/// <param name="componentPropertyName">The property is 'this'.</param>
	public ComponentAttribute(string componentPropertyName)
	{
		m_componentPropertyName = componentPropertyName;
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Gets the name of the component property.
	/// </summary>
	/// <value>The name of the component property.</value>
	public string componentPropertyName
	{
		get
		{
			return m_componentPropertyName;
		}
	}

	#endregion
}
