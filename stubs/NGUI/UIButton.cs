// Stand-in for NGUI's UIButton (NGUI is absent here): a clickable control that runs its onClick list and tints its widget when disabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose OnClick is running.</summary>
	public static UIButton current;

	/// <summary>Object whose widget is tinted; this object when unset.</summary>
	public GameObject tweenTarget;
	public Color disabledColor = Color.grey;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] protected bool mIsEnabled = true;
	[SerializeField] protected bool mDefaultColorSet;
	[SerializeField] protected Color mDefaultColor = Color.white;

	UIWidget TargetWidget
	{
		get
		{
			GameObject go = tweenTarget != null ? tweenTarget : gameObject;
			return go.GetComponent<UIWidget>();
		}
	}

	/// <summary>Colour shown while enabled; read from the target widget the first time it is needed.</summary>
	public Color defaultColor
	{
		get
		{
			if (!mDefaultColorSet)
			{
				UIWidget w = TargetWidget;
				if (w == null) return Color.white;
				mDefaultColor = w.color;
				mDefaultColorSet = true;
			}
			return mDefaultColor;
		}
		set
		{
			mDefaultColor = value;
			mDefaultColorSet = true;
			UpdateColor();
		}
	}

	/// <summary>Whether clicks are taken. Changing it tints the target widget.</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			Color captured = defaultColor; // read the widget's colour before the tint replaces it
			mIsEnabled = value;
			UpdateColor();
		}
	}

	protected virtual void Awake() { Color captured = defaultColor; }

	void UpdateColor()
	{
		UIWidget w = TargetWidget;
		if (w != null && mDefaultColorSet) w.color = mIsEnabled ? mDefaultColor : disabledColor;
	}

	/// <summary>Sent by the host/test as the "OnClick" message; runs onClick when enabled.</summary>
	protected virtual void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = prev; }
	}
}
