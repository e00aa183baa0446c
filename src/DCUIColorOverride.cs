using UnityEngine;

[AddComponentMenu("DCUI/Color Override")]
public class DCUIColorOverride : MonoBehaviour
{
	//PUBLIC
	public enum Mode
	{
		Replace,
		Multiply
	}

	public Color color;
	public Mode mode;

	//PRIVATE

	struct Data
	{
		public UIWidget widget;
		public Color lastColor;

		public Data(UIWidget w)
		{
			widget = w;

			// Unity's overloaded bool check also treats a destroyed widget as missing.
			if (widget)
			{
				lastColor = widget.color;
			}
			else
			{
				lastColor = Color.white;
			}
		}

		public void Apply(Mode mode, Color c)
		{
			if (widget)
			{
				// The colour is captured at apply time, not at Init, so Revert restores whatever
				// the widget showed just before this Apply.
				lastColor = widget.color;

				switch (mode)
				{
				case Mode.Replace:
					widget.color = c;
					break;
				case Mode.Multiply:
					// Multiply scales each channel, e.g. (1, 0.5, 1, 1) times (0.5, 0.5, 0.5, 1)
					// gives (0.5, 0.25, 0.5, 1).
					widget.color = lastColor * c;
					break;
				}
			}
		}

		public void Revert()
		{
			if (widget)
			{
				widget.color = lastColor;
			}
		}
	}

	Data[] mWidgets;

	// Flag specifying whether the widget data has been initialized yet.
	bool mIsInit = false;
	
	// Flag specifying whether the colorization is currently applied.
	// Safe to call Apply()/Revert() multiple times, we won't apply colorization more than once,
	// and won't revert more than once.
	bool mIsApplied = false;

	/// <summary>
	/// Apply the color override.
	/// </summary>
	public void Apply()
	{
		if (mIsApplied)
			return;

		// Initialize the widget data if we haven't already.
		if (!mIsInit)
			Init();

		// Go through each widget, and tell it to apply the current color.
		for (int i = 0; i < mWidgets.Length; ++i)
		{
			mWidgets[i].Apply(mode, color);
		}
		
		mIsApplied = true;
	}

	/// <summary>
	/// Remove the color override back to how it was previously.
	/// </summary>
	public void Revert()
	{
		if (!mIsApplied)
			return;

		// Initialize the widget data if we haven't already.
		if (!mIsInit)
			Init();

		// Go through each widget, and tell it to revert the color back to wherever it was previously.
		for (int i = 0; i < mWidgets.Length; ++i)
		{
			mWidgets[i].Revert();
		}
		
		mIsApplied = false;
	}

	/// <summary>
	/// Initialize each of the widget data.
	/// </summary>
	void Init()
	{
		// Includes inactive children, but widgets added after the first Apply or Revert are never
		// picked up.
		UIWidget[] wds = GetComponentsInChildren<UIWidget>(true);

		// For each child UIWidget, create a data and add it to an array that we can access later.
		mWidgets = new Data[wds.Length];

		for (int i = 0; i < wds.Length; ++i)
		{
			mWidgets[i] = new Data(wds[i]);
		}
		
		mIsInit = true;
	}
}
