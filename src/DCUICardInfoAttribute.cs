/*
 * Shows one attribute of a card, with its name, icon, value and optional upgrade delta, and can
 * animate the value counting up to its upgraded total. Setup parses the value and the delta into
 * floats, picks either the default value label or one of three alternate layouts, toggles the
 * upgrade and outpost elements, and repositions a child layout. It remembers which label showed
 * the value, so PlayUpgradeCountUpSequence, which must come after Setup, counts up in that same
 * label.
 */
using UnityEngine;
using System.Collections;

public class DCUICardInfoAttribute : MonoBehaviour
{
	// =============================================
	// PUBLIC ==
	// =============================================
	public UILabel            nameLabel;
	public UISprite           iconSprite;
	public UISprite           outpostIconSprite;
	public UILabel            valueLabel;
	public GameObject[]       upgradeRoots;
	public UILabel            upgradeLabel;
	public UILayoutFlow       layoutFlow;
	public TweenPosition      upgradeLabelTweenPosition;
	public TweenAlpha         whitePulseTweenAlpha;
	
	//Allows for the layout, and label to be set dynamically
	//32px, 48px, and an additional text layout for non-percentage based stats
	public GameObject[] valueLayout; //if false default to valueLabel
	public UILabel[] valueLayout_lbl;
	public UIProgressBar value_progress_bar;
	
	// =============================================
	// PUBLIC CONFIG ==
	// =============================================
	
	public float incrementNumbersDuration = .15f;
	
	// =============================================
	// PRIVATE ==
	// =============================================
	
	protected float attributeValue = -1;
	/// <summary>
	/// -1 means there is no usable delta; PlayUpgradeCountUpSequence animates only when this is
	/// above 0.
	/// </summary>
	protected float upgradeValue   = -1;
	// The label Setup shows the value in, where the count-up counts.
	protected UILabel shownValueLabel;
	
	// =============================================
	// PUBLIC Methods ==
	// =============================================

	public void Setup(DCUIAttributeInfo info, bool isUpgrade, int valueLayoutID = -1, string outpostIconSpriteName = null)
	{
		float result;
		attributeValue = -1;
		upgradeValue = -1;
		// A value that does not parse, such as "12%", leaves attributeValue at -1, and the
		// count-up would start from that.
		if (float.TryParse (info.valueString, out result)) 
		{
			attributeValue = result;
		}
		if (!string.IsNullOrEmpty (info.valueUpgradeDeltaString)) 
		{
			// Only the first "+" is removed before parsing, e.g. "+12" parses to 12; a delta
			// without "+" leaves upgradeValue at -1.
			int i = info.valueUpgradeDeltaString.IndexOf ("+");
			if (i != -1) {
				string cropped = info.valueUpgradeDeltaString.Remove (i, 1);
				float upgradeResult;
				if (float.TryParse (cropped, out upgradeResult)) {
					upgradeValue = upgradeResult;
				}
			}
		}

		Debug.Log ("info.valueString = |" + info.valueString + "|    info.delta = |" + info.valueUpgradeDeltaString + "|     displayName = " + info.displayName + "|     iconRef = " + info.iconRef + "| valueLayoutID: "+valueLayoutID);
		
		if(nameLabel)
		{
			nameLabel.text = LORNETIALocalization.Get(info.displayName);
		}
		
		if(iconSprite)
		{
			if(!string.IsNullOrEmpty(info.iconRef))
			{
				iconSprite.gameObject.SetActive(true);	
				iconSprite.spriteName = info.iconRef;
			}
			else
			{
				iconSprite.gameObject.SetActive(false);	
			}
		}

		//if more types are needed, check the valueLayout length
		shownValueLabel = valueLabel;
		if (valueLayoutID == -1)
		{	//default to the normal layout and valueLabel;
			if(valueLabel)
			{
				if(!string.IsNullOrEmpty(info.valueString))
				{
					valueLabel.gameObject.SetActive(true);
					valueLabel.text = info.valueString;
				}
				else
				{
					valueLabel.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// Alternate layouts need exactly three roots and three labels, and valueLayoutID must
			// index them (0 to 2). Any other array size leaves the layouts untouched, and
			// shownValueLabel stays valueLabel.
			if (valueLayout.Length == 3 && valueLayout_lbl.Length == 3)
			{
				if(valueLayout.Length == 3)
				{
					shownValueLabel = valueLayout_lbl[valueLayoutID];
					if(!string.IsNullOrEmpty(info.valueString))
					{
						valueLayout_lbl[valueLayoutID].gameObject.SetActive(true);
						valueLayout_lbl[valueLayoutID].text = info.valueString;
					}
					else
					{
						valueLayout_lbl[valueLayoutID].gameObject.SetActive(false);
					}
				}

				// All three roots are hidden, then only the chosen one is shown.
				for (int i = 0; i < valueLayout.Length; i++)
					valueLayout[i].SetActive(false);
					
				valueLayout[valueLayoutID].SetActive(true);
			}
				
			// Layout 2 also drives the progress bar, but only for a positive progressValue; 0
			// leaves the bar's previous value.
			if (valueLayoutID == 2 && value_progress_bar && info.progressValue > 0)
					value_progress_bar.value = info.progressValue;
		}
		
		// Upgrade roots appear only when the caller asks for upgrade display and the info says an
		// upgrade is available; null entries in the array are skipped.
		if (isUpgrade && info.isUpgradeAvailable)
		{
			for (int i = 0; i < upgradeRoots.Length; i++) 
			{
				if(upgradeRoots[i])
				{
					upgradeRoots[i].SetActive(true);
				}
			}
			if(upgradeLabel)
			{
				// we want the label to have a plus sign and a decimal if necessary... so send the delta as a string
				upgradeLabel.text = info.valueUpgradeDeltaString;
			}
		}
		else
		{
			for (int i = 0; i < upgradeRoots.Length; i++) 
			{
				if(upgradeRoots[i])
				{
					upgradeRoots[i].SetActive(false);
				}
			}
		}
		
		
		// =============================================
		// Outpost specific code
		// =============================================
		// Set the outpost icon to be shown or hidden as appropriate
		if (outpostIconSprite != null) 
		{
			if (string.IsNullOrEmpty(outpostIconSpriteName))
			{
				outpostIconSprite.gameObject.SetActive(false);
			}
			else
			{
				outpostIconSprite.gameObject.SetActive(true);
				outpostIconSprite.spriteName = outpostIconSpriteName;
			}

			// The gate health outpost icon replaces the regular icon, so iconSprite must be
			// assigned for this case.
			if (outpostIconSpriteName == "outpost_icon_gatehealth") 
			{
				iconSprite.gameObject.SetActive(false);
			}
		}
		
		// Repositions the first child layout after the visibility changes and keeps it updating
		// every frame.
		UILayoutBase u = GetComponentInChildren<UILayoutBase>();
		if (u != null)
		{
			u.Reposition();
			u.alwaysUpdate = true;
		}
	}
	
	/// <summary>
	/// Needs Setup first; it does nothing when the delta was missing, could not be parsed or was
	/// not positive.
	/// </summary>
	public void PlayUpgradeCountUpSequence()
	{
		if (upgradeValue > 0) 
		{
			StartCoroutine(IncrementAttributeValueCo());
		}
	}
	
	/// <summary>
	/// Slides the delta label away, clears and resets it, then interpolates the shown value.
	/// layoutFlow is off during the slide so the layout does not fight the tweened label, and it is
	/// re-enabled after the reset.
	/// </summary>
	protected IEnumerator IncrementAttributeValueCo()
	{
		layoutFlow.enabled = false;
		yield return new WaitForEndOfFrame();
		upgradeLabelTweenPosition.PlayForward();
		yield return new WaitForSeconds (0.21f);
		upgradeLabel.text = string.Empty;
		upgradeLabelTweenPosition.ResetToBeginning();
		yield return new WaitForEndOfFrame();
		layoutFlow.enabled = true;
		
		float startTime = Time.time;
		float displayValue = attributeValue;
		
		// Example: counting from 100 with a delta of 12 over 0.15 s, the label shows 106 at 0.075
		// s; values are shown as whole numbers with group separators during the count.
		while (Time.time - startTime <= incrementNumbersDuration) 
		{
			displayValue = attributeValue + (((Time.time - startTime) / incrementNumbersDuration) * upgradeValue);
			shownValueLabel.text = displayValue.ToString("N0");
			yield return new WaitForEndOfFrame();
		}
		
		// The final value is set exactly and keeps up to two decimals; for example, 100 + 12.5
		// shows 112.5.
		displayValue = attributeValue + upgradeValue;
		shownValueLabel.text = displayValue.ToString("#,0.##");
		
		whitePulseTweenAlpha.PlayForward();
	}
}
