using UnityEngine;

/// <summary>
/// Tints the renderers of a view with a colour that fades back to their own colours over the
/// flash's duration, by the intensity curve (over 0..1 of the duration).
/// </summary>
public class DCColorFlashView : MonoBehaviour
{
	[Tooltip("Renderers tinted; all under this object when empty.")]
	public Renderer[] renderers;

	[Tooltip("How much of the flash colour shows, over the flash from 0 to 1.")]
	public AnimationCurve intensity = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));

	private Color[] baseColors;
	private Color flashColor;
	private float startTime;
	private float duration;

	public bool IsFlashing { get; private set; }

	/// <summary>
	/// Starts a flash of the colour for duration seconds. Without interrupt a flash already
	/// running goes on and the call is ignored; with it the flash starts again.
	/// </summary>
	public void Flash(Color color, float duration, bool interrupt)
	{
		if (IsFlashing && !interrupt)
		{
			return;
		}
		if (!IsFlashing)
		{
			// The renderers' own colours, read before any tint.
			if (renderers == null || renderers.Length == 0)
			{
				renderers = GetComponentsInChildren<Renderer>(true);
			}
			baseColors = new Color[renderers.Length];
			for (int i = 0; i < renderers.Length; i++)
			{
				baseColors[i] = renderers[i] != null ? renderers[i].material.color : Color.white;
			}
		}
		flashColor = color;
		startTime = Time.time;
		this.duration = duration;
		IsFlashing = true;
		Apply(intensity.Evaluate(0f));
	}

	/// <summary>
	/// Stops a running flash; restoreColors puts the renderers' own colours back, else they keep
	/// the tint they have.
	/// </summary>
	public void Reset(bool restoreColors)
	{
		if (IsFlashing && restoreColors)
		{
			Apply(0f);
		}
		IsFlashing = false;
	}

	private void Update()
	{
		if (!IsFlashing)
		{
			return;
		}
		float t = duration > 0f ? (Time.time - startTime) / duration : 1f;
		if (t >= 1f)
		{
			Reset(true);
			return;
		}
		Apply(intensity.Evaluate(t));
	}

	private void Apply(float amount)
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			if (renderers[i] != null)
			{
				renderers[i].material.color = Color.Lerp(baseColors[i], flashColor, amount);
			}
		}
	}
}
