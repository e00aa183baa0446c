using UnityEngine;

/// <summary>
/// Flip-book animation of an NGUI sprite: shows the frames' sprite names one after another at
/// framesPerSecond once Play is called, looping or stopping on the last frame.
/// </summary>
public class DCUISpriteAnimation : MonoBehaviour
{
	[Tooltip("The sprite shown; the one on this object when empty.")]
	public UISprite sprite;
	public string[] frames;
	public float framesPerSecond = 30f;
	public bool loop;

	private float elapsed;

	public bool IsPlaying { get; private set; }

	public int CurrentFrame { get; private set; }

	/// <summary>
	/// Back to the first frame, stopped.
	/// </summary>
	public void ResetToBeginning()
	{
		IsPlaying = false;
		elapsed = 0f;
		ShowFrame(0);
	}

	/// <summary>
	/// Plays on from the frame shown; a disabled animation does not advance.
	/// </summary>
	public void Play()
	{
		if (frames == null || frames.Length == 0)
		{
			return;
		}
		IsPlaying = true;
	}

	private void Update()
	{
		if (!IsPlaying || framesPerSecond <= 0f)
		{
			return;
		}
		elapsed += Time.deltaTime;
		int frame = (int)(elapsed * framesPerSecond);
		if (frame >= frames.Length)
		{
			if (loop)
			{
				frame %= frames.Length;
			}
			else
			{
				frame = frames.Length - 1;
				IsPlaying = false;
			}
		}
		ShowFrame(frame);
	}

	private void ShowFrame(int frame)
	{
		CurrentFrame = frame;
		if (sprite == null)
		{
			sprite = GetComponent<UISprite>();
		}
		if (sprite != null && frames != null && frame < frames.Length)
		{
			sprite.spriteName = frames[frame];
		}
	}
}
