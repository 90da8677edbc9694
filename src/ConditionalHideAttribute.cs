/*
 * Marks a field, property, class or struct with a list of source field names plus two flags for
 * Unity property attribute handling; the constructors differ only in which flags they set, leaving
 * the rest false.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property | System.AttributeTargets.Class | System.AttributeTargets.Struct, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
	public string[] conditionalSourceFields;
	public bool hideInInspector;
	public bool inverse;

	public ConditionalHideAttribute(string sourceFieldsAttribute)
	{
		setupArray(sourceFieldsAttribute);
		hideInInspector = false;
		inverse = false;
	}

	public ConditionalHideAttribute(string sourceFieldsAttribute, bool hideInInspector)
	{
		setupArray(sourceFieldsAttribute);
		this.hideInInspector = hideInInspector;
		inverse = false;
	}

	public ConditionalHideAttribute(string sourceFieldsAttribute, bool hideInInspector, bool inverse)
	{
		setupArray(sourceFieldsAttribute);
		this.hideInInspector = hideInInspector;
		this.inverse = inverse;
	}

	private void setupArray(string sourceFields)
	{
		// Splits on each single space, so "a b" gives two names but "a  b" also yields an empty
		// name; a null argument throws.
		conditionalSourceFields = sourceFields.Split(' ');
	}
}
