/*
 * Field attribute that only stores two settable strings, a property name and a value, for an
 * inspector drawer to read.
 */
using UnityEngine;

public class EnumConditionalHideAttribute : PropertyAttribute
{
	
	public string property {get ;set;}
	public string value {get ;set;}
	
	public EnumConditionalHideAttribute(string property, string value) {
		this.property = property;
		this.value = value;
	}
	
}
