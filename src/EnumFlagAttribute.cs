/*
 * Inspector attribute carrying an optional enum name, set by the string constructor.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute {
	public string enumName;

	public EnumFlagAttribute() { }
	
	public EnumFlagAttribute(string name) {
		enumName = name;
	}
}
