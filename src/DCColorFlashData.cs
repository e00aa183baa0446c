using UnityEngine;

/// <summary>
/// The colour a hit flashes a unit with; the flash lasts until the curve's last key.
/// </summary>
public class DCColorFlashData : ScriptableObject
{
	public Color color = Color.white;
	public AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.2f, 0f));
}
