// Stand-in for NGUI's SpringPosition (NGUI is absent here): eases the object toward a target position each frame, then calls onFinished.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	/// <summary>The spring whose onFinished is running.</summary>
	public static SpringPosition current;

	public Vector3 target = Vector3.zero;
	/// <summary>Higher is faster: each second the remaining distance shrinks by a factor of e^strength.</summary>
	public float strength = 10f;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;
	public OnFinished onFinished;

	Vector3 Pos
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		Vector3 before = Pos;
		float k = 1f - Mathf.Exp(-strength * delta);
		Vector3 after = before + (target - before) * k;
		if ((target - after).sqrMagnitude < 0.0001f)
		{
			Pos = target;
			enabled = false;
			if (onFinished != null)
			{
				SpringPosition prev = current;
				current = this;
				try { onFinished(); }
				finally { current = prev; }
			}
		}
		else Pos = after;
	}

	/// <summary>Gets or adds the spring on the object and aims it at a local position.</summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled)
		{
			sp.worldSpace = false;
			sp.enabled = true;
		}
		return sp;
	}
}
