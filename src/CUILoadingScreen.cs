using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The loading screen ("Loading"): shown while the next mode gets ready, with a progress bar; it
/// fills over loadTime seconds, then hides and calls back.
/// </summary>
public class CUILoadingScreen : CUIScreen
{
	public UIProgressBar progressBar;
	public float loadTime = 1f;

	public void Activate(Action onFinish)
	{
		gameObject.SetActive(true);
		StartCoroutine(Load(onFinish));
	}

	public void ShowProgressBar(bool show)
	{
		progressBar.gameObject.SetActive(show);
	}

	public void SetLoadProgress(float progress)
	{
		progressBar.value = progress;
	}

	private IEnumerator Load(Action onFinish)
	{
		yield return null;
		for (float time = 0f; time < loadTime; time += Time.deltaTime)
		{
			SetLoadProgress(time / loadTime);
			yield return null;
		}
		SetLoadProgress(1f);
		gameObject.SetActive(false);
		onFinish();
	}
}
