/*
 * Exposes its inspector mode flags as an integer mask through DCModeFlagsUtil.
 */
using UnityEngine;

public class DCCameraFocusPoint : MonoBehaviour
{
	[SerializeField]
	[EnumFlag]
	protected DCModeFlags modeFlags;

	public int GetModeFlagMask()
	{
		return DCModeFlagsUtil.ConvertToModeFlagMask(modeFlags);
	}
}
