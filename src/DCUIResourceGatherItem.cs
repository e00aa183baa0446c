using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One icon of a resource gather: after its delay it pops from the start to its appear point,
/// waits, then flies to the destination and reports it has finished.
/// </summary>
public class DCUIResourceGatherItem : MonoBehaviour
{
	public UISprite icon;
	/// <summary>
	/// Time of its own before it starts flying, beyond the delays it is given.
	/// </summary>
	public float delay = 0.1f;
	public float appearTime = 0.2f;
	public float flyTime = 0.4f;

	public event Action<DCUIResourceGatherItem> onFinish;

	public void Play(float delay, float midDelay, Vector3 start, Vector3 appear, Vector3 destination)
	{
		transform.position = start;
		StartCoroutine(PlayCo(delay, midDelay, appear, destination));
	}

	private IEnumerator PlayCo(float startDelay, float midDelay, Vector3 appear, Vector3 destination)
	{
		yield return new WaitForSeconds(startDelay);
		yield return Move(appear, appearTime);
		yield return new WaitForSeconds(midDelay + delay);
		yield return Move(destination, flyTime);
		if (onFinish != null)
		{
			onFinish(this);
		}
	}

	private IEnumerator Move(Vector3 to, float time)
	{
		Vector3 from = transform.position;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			transform.position = from + (to - from) * (t / time);
			yield return null;
		}
		transform.position = to;
	}
}
