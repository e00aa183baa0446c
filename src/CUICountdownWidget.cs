using System;
using UnityEngine;

/// <summary>
/// A countdown over a building: the time left of a job that started at startTime (seconds since
/// 1970, server time) and lasts duration seconds, with its progress bar. It hides when stopped,
/// and calls back when the time is up.
/// </summary>
public class CUICountdownWidget : MonoBehaviour
{
	public const string prefabName = "UI_CountdownWidget";

	public UILabel timeLabel;
	public UIProgressBar progressBar;

	private int endTime;
	private int duration;
	private Action onDone;

	public void Init(int startTime, int duration, Action onDone)
	{
		endTime = startTime + duration;
		this.duration = duration;
		this.onDone = onDone;
		gameObject.SetActive(true);
		Update();
	}

	public void Stop()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		int left = endTime - TFUtils.EpochTime(TFUtils.ServerTime);
		timeLabel.text = TFUtils.DurationToString(left);
		progressBar.value = duration > 0 ? 1f - Mathf.Clamp01((float)left / duration) : 1f;
		if (left <= 0)
		{
			Stop();
			if (onDone != null)
			{
				onDone();
			}
		}
	}
}
