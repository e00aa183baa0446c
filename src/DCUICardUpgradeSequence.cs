/*
 * Plays a card upgrade sequence. PlayAnim rebuilds the shown card from a prefab, shows the
 * previous level and XP, starts the animation and sound, and drains the XP meter while the green
 * rectangle grows. PlayMeterContinue shows the new XP state, then after delayBeforeHide runs the
 * completion delegate and hides the object. Skipping has two stages: the first jumps everything to
 * its final state and schedules the second, which runs the skip delegate and hides.
 */
using System;
using System.Collections;
using UnityEngine;

public class DCUICardUpgradeSequence : MonoBehaviour {

	/// <summary>
	/// Prefab key used both to load the card and to name the new instance.
	/// </summary>
	public const string cardPrefabRef = "IdentityProgress_Card_Inventory";


	[SerializeField] protected DCUIIdentityProgressCard progressCard;
	[SerializeField] protected UILabel nameLabel;
	[SerializeField] protected UILabel levelLabel;
	[SerializeField] protected UISprite greenRect;
	[SerializeField] protected GameObject cardParent;
	[SerializeField] protected UIEventTrigger skipButton;

	[SerializeField] protected Animation upgradeAnimation;
	public AudioClip UpgradeSFX;
	
	// Tunables
	[SerializeField] protected float fillDuration = 1f;
	[SerializeField] protected float delayBeforeHide = 3f;
	
	protected DCCardIdentity cardId;
	/// <summary>
	/// Set by PlayAnim: the completion delegate runs only after the normal timed ending, the skip
	/// delegate only in the second skip stage; either may be null.
	/// </summary>
	protected EventDelegate onUpgradeSequenceComplete = null;
	protected EventDelegate onUpgradeSequenceSkip = null;

	protected bool shouldShowLevelUpgradeIcon;

	/// <summary>
	/// Marks that the first skip stage has run; each PlayAnim resets it.
	/// </summary>
	protected bool hasSkipButtonBeenPressedOnce;

	public void PlayAnim(DCCardIdentity inCardId, DCCardIdentity inPrevLevelCardId, EventDelegate inOnSequenceComplete, EventDelegate inOnUpgradeSequenceSkip)
	{
		hasSkipButtonBeenPressedOnce = false;

		// Clearing first keeps exactly one handler when PlayAnim runs again on the same object.
		skipButton.onClick.Clear();
		skipButton.onClick.Add(new EventDelegate(HandleSkipButtonPress));

		cardId = inCardId;
		onUpgradeSequenceComplete = inOnSequenceComplete;
		onUpgradeSequenceSkip = inOnUpgradeSequenceSkip;

		gameObject.SetActive(true);

		nameLabel.text = inCardId.GetCardDisplayName().ToUpper();
		levelLabel.text = "Level " + inPrevLevelCardId.Level.ToString();
		levelLabel.color = Color.white; // Default vaue


		// Destroy the existing card
		DestroyImmediate(progressCard.gameObject);

		// Create the new card
		GameObject progressCardGO = NGUITools.AddChild(cardParent, CPrefabs.GetPrefab(cardPrefabRef));
		progressCardGO.transform.localScale = Vector3.one;
		progressCardGO.transform.localPosition = Vector3.zero;
		progressCardGO.SetActive(true);
		progressCardGO.name = cardPrefabRef;
		// The field now points at the new instance, so the coroutines update it rather than the
		// destroyed card.
		progressCard = progressCardGO.GetComponent<DCUIIdentityProgressCard>();

		// Initialize the card
		progressCard.SetupOnce(inCardId, false, true, true);

		// Setup starting positions

		progressCard.SetCardColor(Color.white);
		progressCard.cardLevelIconUpgradeGO.SetActive(true);
		progressCard.cardLevelIconGO.SetActive(false);
		progressCard.energyCostLabel.gameObject.SetActive(false);
		progressCard.defenseCostLabel.gameObject.SetActive(false);

		progressCard.fillSprite.fillAmount = 1; // so we can count down
		progressCard.fillSprite.color = progressCard.readyToUpgradeColor;
		progressCard.cardLevelLabel.text = inPrevLevelCardId.Level.ToString();
		progressCard.upgradeBarArrows.SetActive(false);
		progressCard.upgradeBounceTweens.SetActive(true);
		
		// Previous-level values show the XP as it was before the upgrade, for example 40/40.
		int xp = inPrevLevelCardId.XP;
		int max = inPrevLevelCardId.GetMaxXP();
		
		progressCard.upgradeBarLabel.text = xp.ToString() + "/" + max.ToString();

		upgradeAnimation.Play();

		DarkTonic.MasterAudio.MasterAudio.PlaySound("SFX_UI_UpgradeSeq");

		StartCoroutine(MeterAnimCo());
	}

	/// <summary>
	/// Waits a frame, then over fillDuration empties the fill and grows greenRect from 90 to 362;
	/// halfway through, the fill is 0.5 and the height is 90 + 136 = 226.
	/// </summary>
	protected IEnumerator MeterAnimCo()
	{
		yield return new WaitForEndOfFrame();
		
		float startTime = Time.time;
		
		while (Time.time - startTime <= fillDuration)
		{
			float amount = ((Time.time - startTime) / fillDuration);
			progressCard.fillSprite.fillAmount = 1f - amount;
			greenRect.height = 90 + Mathf.RoundToInt((amount ) * 272);
			yield return new WaitForEndOfFrame();
		}

		// After the drain, the upgrade icon stays only if the card still has enough XP for another
		// level.
		shouldShowLevelUpgradeIcon = false;
		if (cardId.XP >= cardId.GetMaxXP())
		{
			shouldShowLevelUpgradeIcon = true;
		}
		progressCard.cardLevelIconUpgradeGO.SetActive(shouldShowLevelUpgradeIcon);
		progressCard.cardLevelIconGO.SetActive(!shouldShowLevelUpgradeIcon);
	}

	public void PlayMeterContinue()
	{
		Debug.Log ("PlayMeterContinue()");
		StartCoroutine(ContinueMeterAnimCo());
	}

	/// <summary>
	/// Sets the post-upgrade state at once: the fill is xp/max capped at 1 (30 of 40 gives 0.75),
	/// or full with "MAX LEVEL" at the maximum upgrade level. Only the normal path waits, runs the
	/// completion delegate and hides; the skip path leaves that to the second skip stage.
	/// </summary>
	protected IEnumerator ContinueMeterAnimCo(bool isSkipButton = false)
	{
		int xp = cardId.XP;
		int max = cardId.GetMaxXP();
		
		float endValue = ((float)xp / (float)max);

		endValue = Mathf.Min(endValue, 1f);

		int maxLevel = DCGameManager.Instance.UpgradeManager.GetMaxUpgradeLevel(cardId.CardName);
		bool isMaxLevel = cardId.Level >= maxLevel;
		if (isMaxLevel)
		{
			progressCard.quantityLabel.text = "MAX LEVEL";
			endValue = 1f;
		}
		else
		{
			progressCard.upgradeBarLabel.text = xp.ToString() + "/" + max.ToString();
		}
		progressCard.cardLevelLabel.text = cardId.Level.ToString();

		progressCard.fillSprite.color = progressCard.notReadyToUpgradeColor;
		progressCard.upgradeBounceTweens.SetActive(false);

		// The level label returns to the card's stored initial position at half scale.
		progressCard.cardLevelLabel.transform.localPosition = progressCard.InitLevelLabelPosition;
		progressCard.cardLevelLabel.transform.localScale = new Vector3(0.5f, 0.5f, 1);

		progressCard.fillSprite.fillAmount = endValue;

		if( !isSkipButton )
		{		
			yield return new WaitForSeconds(delayBeforeHide);

			if (this.onUpgradeSequenceComplete != null) 
			{
				this.onUpgradeSequenceComplete.Execute ();
			}
			gameObject.SetActive (false);
		}
	}

	public void ChangeLevelText()
	{
		Debug.Log ("ChangeLevelText()");
		levelLabel.text = "Level " + cardId.Level.ToString();
		levelLabel.color = Color.green;
	}

	protected void HandleSkipButtonPress()
	{
		Debug.Log ("HandleSkipButtonPress()");


		// Stops MeterAnimCo and any pending ContinueMeterAnimCo wait, so the completion delegate
		// does not run after a skip.
		StopAllCoroutines();

		if (!hasSkipButtonBeenPressedOnce)
		{
			hasSkipButtonBeenPressedOnce = true;

			upgradeAnimation.Stop();
			// Sampling the clip at its full length applies the final animation pose without
			// playing the clip.
			upgradeAnimation.clip.SampleAnimation(gameObject, upgradeAnimation.clip.length);

			// The same height the meter reaches at the end of MeterAnimCo.
			greenRect.height = 362;

			ChangeLevelText();

			StartCoroutine(ContinueMeterAnimCo(true));

			// Schedules the second stage, so a single press still closes the sequence after
			// delayBeforeHide.
			Invoke("HandleSkipButtonPress", delayBeforeHide);

			DarkTonic.MasterAudio.MasterAudio.StopAllOfSound("SFX_UI_UpgradeSeq");
		}
		else
		{
			// A second press cancels the scheduled call, so the skip delegate runs only once.
			CancelInvoke("HandleSkipButtonPress");

			upgradeAnimation.Stop();
			upgradeAnimation.Rewind();

			if (onUpgradeSequenceSkip != null) 
			{
				onUpgradeSequenceSkip.Execute();
			}

			gameObject.SetActive(false);
		}
	}


}
