/*
 * Marker attribute with no data; any effect comes from a drawer keyed to this type.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
	public EnumFlagAttribute() { }
}
