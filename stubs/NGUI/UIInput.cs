// Stand-in for NGUI's UIInput (NGUI is absent here): a text field whose text the device's keyboard (or a test) types.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>The text in the field.</summary>
	public string value = "";
}
