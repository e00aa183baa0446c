using UnityEngine;
using System;

/// <summary>
/// Bar drawn over a unit: health or armor fill, level icon, optional damage-over-time timer and
/// debug amount text. Awake sorts barSizes and stores the level icon anchors, so both must be
/// assigned before the component wakes.
/// </summary>
public class DCUIHealthBar : MonoBehaviour
{
	public UIWidget fillContainer;  // Includes all elements that go away when the bar is hidden

	public UIWidget levelIconContainer;

	public UISprite healthFill;
	public UISprite healthBg;
	public UISprite armorFill;
	public UISprite armorBg;
	public UISprite dotIcon;

	public UISprite normalLevelIcon;
	public UISprite normalLevelIconBg;

	public UISprite armorLevelIcon;
	public UISprite armorLevelIconBg;

	public UILabel dotTimerLabel;

	public UILabel normalLevelLabel;

	public UILabel armorLevelLabel;

	public UILabel amountLabel;

	// Public colors
	public Color playerColor;
	public Color playerDarkColor;
	public Color enemyColor;
	public Color enemyDarkColor;
	public Color playerArmorColor;
	public Color playerArmorDarkColor;
	public Color enemyArmorColor;
	public Color enemyArmorDarkColor;

	public AnimationCurve flashCurve;

	[Serializable]
	public struct BarSize
	{
		// Maximum amount of health that this bar size represents. Passed values greater
		// than this max and less than the next smallest sizes max will use this width.
		public float maxHealth;

		// Width of the healthbar
		public int barWidth;
	}

	/// <summary>
	/// Any order is allowed in the inspector; Awake sorts it ascending by maxHealth, and SetBarSize
	/// depends on that order.
	/// </summary>
	public BarSize[] barSizes;

	/// Save anchor data, so we can reset the level icon.
	protected UIRect.AnchorPoint levelLeftAnchor;
	protected UIRect.AnchorPoint levelTopAnchor;
	protected UIRect.AnchorPoint levelRightAnchor;
	protected UIRect.AnchorPoint levelBottomAnchor;

	protected float flashDoneTime = 0f;

	protected bool stateInitialized;

	public enum VisibilityState
	{
		Invisible,
		ArmorIconOnly,
		HealthIconOnly,
		Armor,
        Health,
 	}

	private VisibilityState _state = VisibilityState.Invisible;

	public VisibilityState State
	{
		get { return _state; }
		set
		{
			// The stateInitialized check lets the first assignment in Awake apply Invisible even
			// though _state already holds Invisible; otherwise the inspector layout would stay
			// visible.
			if (_state != value || !stateInitialized)
			{
				_state = value;
	
	            switch (_state)
				{
	                case VisibilityState.Invisible:
	                    fillContainer.gameObject.SetActive(false);
	                    levelIconContainer.gameObject.SetActive(false);
	                    break;
	
	                case VisibilityState.ArmorIconOnly:
	                    fillContainer.gameObject.SetActive(false);
	                    levelIconContainer.gameObject.SetActive(true);
	                    normalLevelIcon.gameObject.SetActive(false);
	                    armorLevelIcon.gameObject.SetActive(true);
	                    SetLevelIconAnchored(false);
	                    break;
	
	                case VisibilityState.HealthIconOnly:
	                    fillContainer.gameObject.SetActive(false);
	                    // The health level icon only shows when the debug setting is on; the armor
	                    // icon in ArmorIconOnly always shows.
	                    levelIconContainer.gameObject.SetActive(DCGlobals.Settings.Debug_ShowLevelIcons);
	                    normalLevelIcon.gameObject.SetActive(DCGlobals.Settings.Debug_ShowLevelIcons);
	                    armorLevelIcon.gameObject.SetActive(false);
						SetLevelIconAnchored(false);
	                    break;
	
	                case VisibilityState.Armor:
	                    fillContainer.gameObject.SetActive(true);
	                    healthFill.gameObject.SetActive(false);
	                    armorFill.gameObject.SetActive(true);
	                    levelIconContainer.gameObject.SetActive(true);
	                    normalLevelIcon.gameObject.SetActive(false);
	                    armorLevelIcon.gameObject.SetActive(true);
	                    SetLevelIconAnchored(true);
	                    break;
	
	                case VisibilityState.Health:
	                    fillContainer.gameObject.SetActive(true);
	                    healthFill.gameObject.SetActive(true);
	                    armorFill.gameObject.SetActive(false);
	                    levelIconContainer.gameObject.SetActive(true);
	                    normalLevelIcon.gameObject.SetActive(true);
	                    armorLevelIcon.gameObject.SetActive(false);
						SetLevelIconAnchored(true);
	                    break;
	
	                default:
	                    Debug.LogError("HealthBar.State does not implement " + _state);
						break;
				}
			}
		}
	}


	public void Awake()
	{
		// Sort the bar sizes by the health (increasing order)
		Array.Sort<BarSize>(barSizes, SortByMaxHealth);

		levelLeftAnchor = levelIconContainer.leftAnchor;
		levelTopAnchor = levelIconContainer.topAnchor;
		levelRightAnchor = levelIconContainer.rightAnchor;
		levelBottomAnchor = levelIconContainer.bottomAnchor;

        // This must run before stateInitialized is set so the equality short-circuit in State does
        // not skip it.
        State = VisibilityState.Invisible;
        stateInitialized = true;
	}

	/// <summary>
	/// Only flag 16 gets the player palette; every other value, including zero, gets the enemy
	/// palette.
	/// </summary>
	public void SetTeamColor(int teamFlag)
	{
        if (teamFlag == 16)
         {
             healthFill.color = playerColor;
             healthBg.color = playerDarkColor;
             armorFill.color = playerArmorColor;
             armorBg.color = playerArmorDarkColor;
             normalLevelIcon.color = playerColor;
             normalLevelIconBg.color = playerDarkColor;
             armorLevelIcon.color = playerArmorColor;
             armorLevelIconBg.color = playerArmorDarkColor;
         }
         else
         {
             healthFill.color = enemyColor;
             healthBg.color = enemyDarkColor;
             armorFill.color = enemyArmorColor;
             armorBg.color = enemyArmorDarkColor;
             normalLevelIcon.color = enemyColor;
             normalLevelIconBg.color = enemyDarkColor;
             armorLevelIcon.color = enemyArmorColor;
             armorLevelIconBg.color = enemyArmorDarkColor;
         }
	}

	public void SetLevelNumber(int level)
	{
		normalLevelLabel.text = level.ToString();
		armorLevelLabel.text = level.ToString();
	}

	public void SetHealthFill(float amount)
	{
		healthFill.fillAmount = amount;
	}

	/// <summary>
	/// Values are truncated toward zero for display, so 12.9 / 100.0 shows as "12 / 100".
	/// </summary>
	public void SetHealthAmount(FixedMath.Fix64 amount, FixedMath.Fix64 maxAmount)
	{
		if (DCGlobals.Settings.Debug_ShowHealthMeterText)
		{
			amountLabel.gameObject.SetActive(true);
			amountLabel.text = ((int)amount) + " / " + ((int)maxAmount);
		}
		else
		{
			amountLabel.gameObject.SetActive(false);
		}
	}

	public void SetArmorFill(float amount)
	{
		armorFill.fillAmount = amount;
	}

	/// <summary>
	/// Set the width of the health bar
	/// </summary>
	/// <param name='maxHealth'>
	/// Max health of the character that this bar represents
	/// </param>
	public void SetBarSize(float maxHealth)
	{
		// Arrays are sorted in ascending order at the start

		int selectedIndex = -1;

		for (int i = 0; i < barSizes.Length; i++)
		{
			if (maxHealth >= barSizes[i].maxHealth)
			{
				continue;
			}

			// This bar size is bigger than the health amount, so we should use
			// the width from the previous (smaller) one.
			selectedIndex = i - 1;
			if (selectedIndex < 0)
			{
				selectedIndex = 0;
			}

			break;
		}

		if (selectedIndex == -1)
		{
			// All bar sizes were smaller than the health, so use the widest available
			selectedIndex = barSizes.Length - 1;
		}

		fillContainer.width = barSizes[selectedIndex].barWidth;
	}

	/// <summary>
	/// Without interrupt, a call during a running flash is ignored; with interrupt, the tween
	/// restarts from the current fill color.
	/// </summary>
	public void FlashHealthBar(bool interrupt)
	{
		if ((float)DCGameManager.Instance.Simulation.Time < flashDoneTime && !interrupt)
		{
			return;
		}

		// The tween is added once and reused. Its length is the time of the last key in
		// flashCurve, so the curve needs at least one key.
		TweenColor colorTween = healthFill.GetComponent<TweenColor>();

		if (colorTween == null)
		{
			colorTween = healthFill.gameObject.AddComponent<TweenColor>();
			colorTween.duration = flashCurve.keys[flashCurve.length - 1].time;
			colorTween.animationCurve = flashCurve;
			colorTween.from = healthFill.color;
			colorTween.to = Color.white;
		}

		// From and to are set again on every flash, before the reset paints from, so the tween
		// picks up a team color change made after it was created.
		colorTween.from = healthFill.color;
		colorTween.to = Color.white;
		colorTween.ResetToBeginning();
		colorTween.PlayForward();

		// Timing uses simulation time, not frame time, so pausing the simulation also holds the
		// flash guard.
		flashDoneTime = (float)DCGameManager.Instance.Simulation.Time + colorTween.duration;
	}

	/// <summary>
	/// Whether leftAnchor equals EmptyAnchor is the marker for "currently unanchored". The other
	/// three anchors are saved and restored together with it.
	/// </summary>
	protected void SetLevelIconAnchored(bool anchored)
	{
		if (anchored)
		{
			// Restore dynamic anchors
			if (levelIconContainer.leftAnchor == EmptyAnchor)
			{
				levelIconContainer.leftAnchor = levelLeftAnchor;
				levelIconContainer.topAnchor = levelTopAnchor;
				levelIconContainer.rightAnchor = levelRightAnchor;
				levelIconContainer.bottomAnchor = levelBottomAnchor;
				levelIconContainer.ResetAndUpdateAnchors();
			}
		}
		else
		{
			// Clamp the level icon to the same edge as the health fill
			if (levelIconContainer.leftAnchor != EmptyAnchor)
			{
				levelIconContainer.leftAnchor = EmptyAnchor;
				levelIconContainer.topAnchor = EmptyAnchor;
				levelIconContainer.rightAnchor = EmptyAnchor;
				levelIconContainer.bottomAnchor = EmptyAnchor;
				// Once the anchors are cleared, the icon is placed at its parent's origin.
				levelIconContainer.transform.localPosition = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Compared against the live anchors, so it must stay a default AnchorPoint and never be
	/// modified.
	/// </summary>
	private static UIRect.AnchorPoint EmptyAnchor = new UIRect.AnchorPoint ();

	protected int SortByMaxHealth(BarSize a, BarSize b)
	{
		if (a.maxHealth == b.maxHealth)
		{
			return 0;
		}
		else if (a.maxHealth < b.maxHealth)
		{
			return -1;
		}

		return 1;
	}
}
