/*
 * Moves a TextMesh upward every frame while a coroutine lowers its alpha in steps, then returns
 * the object to the pool or destroys it. Pooled copies start fading when spawned; others start in
 * Start.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dino City/Misc/Face Booby Trap Text")]
public class DCFadeBoobyTrapText : MonoBehaviour, IPoolSpawn
{
	public float moveScale = 5.0f;
	public float startAlpha = 1.0f;
	public float fadeAmount = 0.1f;
	public bool usePool = true;
	

	private void Start()
	{
		if(!usePool)
		{
			StartCoroutine(FadeOutText());
		}
	}

	private void Update()
	{
		transform.Translate(Vector3.up * Time.deltaTime * moveScale);
	}
	
	#region IPoolSpawn implementation
	void IPoolSpawn.OnSpawn ()
	{
		StartCoroutine(FadeOutText());
	}

	void IPoolSpawn.OnDespawn ()
	{
	}
	#endregion

	IEnumerator FadeOutText()
	{
		TextMesh text = this.GetComponent<TextMesh>();
		Color c = text.color;
		c.a = startAlpha;
		// The loop stops once alpha is 0.1 or below, so the text is removed before it is fully
		// transparent.
		while(c.a > 0.1f)
		{
			c.a -= fadeAmount;
			text.color = c;
			yield return new WaitForSeconds(0.05f);
		}
		if(usePool)
		{
			PoolManager.Release(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
