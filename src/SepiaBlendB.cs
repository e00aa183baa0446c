using UnityEngine;

/// <summary>
/// A sepia tint over a camera's image that blends in and out. progress is how much of it shows
/// (0 none, 1 all); while the blend is active it moves towards 1, else towards 0, by lerpScalar of
/// the whole each second.
/// </summary>
public class SepiaBlendB : MonoBehaviour
{
	public float lerpScalar = 1f;
	public float progress;
	public bool blendActive;

	public void SetActive(bool active)
	{
		blendActive = active;
	}

	public void SetProgress(float value)
	{
		progress = Mathf.Clamp01(value);
	}

	public void SetLerpScalar(float value)
	{
		lerpScalar = value;
	}

	private void Update()
	{
		progress = Mathf.MoveTowards(progress, blendActive ? 1f : 0f, lerpScalar * Time.deltaTime);
	}
}
