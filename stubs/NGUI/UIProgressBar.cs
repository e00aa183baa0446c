// Stand-in for NGUI's UIProgressBar (NGUI is absent here): a 0..1 value shown by a foreground widget, with an onChange list.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	/// <summary>Filled sprite showing the value (its fillAmount follows it); optional.</summary>
	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			UIBasicSprite s = foregroundWidget as UIBasicSprite;
			if (s != null) s.fillAmount = v;
			UIProgressBar prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}
}
