/*
 * Shows one gacha offer as a purchasable card and runs its purchase. Setup stores the job and
 * screen, hooks the buy button and calls SetupCard, which reads the offer's event data and the
 * tier for the player's dig site level, then fills every label, the cost button and the
 * purchase/busy groups. BuyPack checks affordability, asks premium packs for confirmation, then
 * sends CollectTimedGacha. AwardCardCallback applies the returned cards, resources and job, then
 * hands the results to the screen's reward sequence. Job updates, changes to the cost resource and
 * the countdown in Update all re-run SetupCard, and the activated flag blocks a second request
 * while one is pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Multiplayer;

public class DCUICardGachaItemCard : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel tierLabel;
	public UITexture digDepthImage;
	public UILabel buttonCostLabel;
	public UILabel buttonFreeLabel;
	public UISprite buttonCostImage;
	
	public UISprite packImage;
	
	public UILabel minResourcesLabel;
	
	//Discoveries
	public GameObject minDiscoveryGroup;
	public GameObject minRaresGroup;
	public UILabel minRaresLabel;
	public GameObject minEpicsGroup;
	public UILabel minEpicsLabel;
	
	public UILabel numCardsDescriptionLabel;
	public UILabel numCardsLabel;
	public UILabel LTOName;
	public UILabel LTOLabel;
	
	public UIButton buyButton;
	
	public UITexture digImageVFXColor;
	
	public UISprite digImageVFXGlowColor;

	public GameObject purchaseGroup;
	
	public GameObject busyGroup;
	public UILabel numAvailableLabel;
	public UILabel nextDigDescriptionLabel;
	public UILabel availableTimeLabel;
	public GameObject unavailableOverlay;
	
	/// <summary>
	/// Offer key used to look up event and tier data on every refresh; it is null until SetupCard
	/// runs, and OnEnable and OnDisable check that before touching resource subscriptions.
	/// </summary>
	protected string GachaOfferId;
	protected DCUICardGachaScreen CardGachaScreen;
	
	//Tracking
	protected DCCardGachaJob mJob = null; 
	
	//Button Animation
	protected Color defaultButtonColor;
	/// <summary>
	/// True from the moment a purchase request is sent until AwardCardCallback runs; BuyPack
	/// ignores clicks while it is set, so a double tap cannot send two requests.
	/// </summary>
	protected bool activated;
	
	/// <summary>
	/// Setup subscribes an active card to the cost resource; an inactive one is subscribed by
	/// OnEnable once GachaOfferId is set, and OnDisable removes the subscription.
	/// </summary>
	public void Setup(DCCardGachaJob CardGachaData, DCUICardGachaScreen cardGachaScreen)
	{
		CardGachaScreen = cardGachaScreen;
		mJob = CardGachaData;
		// Captured before SetupCard can overwrite buyButton.defaultColor with the disabled color,
		// so each refresh can restore the original color first.
		defaultButtonColor = buyButton.defaultColor;
		
		numCardsDescriptionLabel.text = LORNETIALocalization.Get("!!CARDGACHA_NUM_CARDS");
		
		nextDigDescriptionLabel.text = LORNETIALocalization.Get("!!CARDGACHA_NEXT_DIG");
		
		DCGachaEventDataManager ev = DCGameManager.Instance.MiscDataManager.GetDataManager<DCGachaEventDataManager>();
		
		DCGachaEventData gachaEvent = ev.GetData(mJob.GachaOfferId);
		DCGachaTypeData packData = gachaEvent.GetTypeData(DCGameManager.Instance.Player.DigSiteLevel);
		
		// An empty CostType means there is no resource to watch, so balance changes will not
		// refresh this card.
		if(!String.IsNullOrEmpty(packData.CostType) && gameObject.activeInHierarchy) {
			DCGameManager.Instance.Player.ResourceManager.GetResource(packData.CostType).onResourceUpdated += UpdatedResource;	
		}
		
		if(buyButton != null)
		{
			// Each call to Setup adds another BuyPack handler to onClick, so Setup is meant to run
			// once per card.
			buyButton.onClick.Add(new EventDelegate(BuyPack));
		}
		
		// Clears any pending-purchase flag left from an earlier use of this card.
		activated = false;
		
		SetupCard(CardGachaData.GachaOfferId);
	}
	
	/// <summary>
	/// Rebuilds the whole card from current data, so job, resource and timer events can all call it
	/// repeatedly; the button color is reset before the affordability check can gray it again.
	/// </summary>
	void SetupCard(string gachaOfferId) {
		GachaOfferId = gachaOfferId;
		
		DCGachaEventDataManager ev = DCGameManager.Instance.MiscDataManager.GetDataManager<DCGachaEventDataManager>();
		
		DCGachaEventData gachaEvent = ev.GetData(GachaOfferId);
		DCGachaTypeData packData = gachaEvent.GetTypeData(DCGameManager.Instance.Player.DigSiteLevel);
		
		nameLabel.text = gachaEvent.Name;
		descriptionLabel.text = gachaEvent.Description;
		// Example: a tier with DigSiteLevel 3 shows "- Tier3", with no space before the number.
		tierLabel.text = "- Tier" + packData.DigSiteLevel;
		digDepthImage.SetTexture("Textures/UI/Eggs/" + gachaEvent.ImageName);
		digImageVFXColor.color = LORNETIAUtils.HexStringColorParse(gachaEvent.ImageVFXColor);
		digImageVFXGlowColor.color = LORNETIAUtils.HexStringColorParse(gachaEvent.ImageVFXGrowColor);
		buyButton.defaultColor = defaultButtonColor;
		// A cost of 0 shows the free label and hides both the price text and its icon.
		if(packData.Cost == 0)
		{
			buttonFreeLabel.text = LORNETIALocalization.Get("!!DIGSITE_FREE");
			buttonFreeLabel.gameObject.SetActive(true);
			buttonCostLabel.gameObject.SetActive(false);
			
			buttonCostImage.gameObject.SetActive(false);
		}
		else
		{
			buttonCostLabel.text = packData.Cost.ToString();
			// When the resource reports no sprite name, the icon keeps whatever sprite it already
			// had.
			if (!String.IsNullOrEmpty(GetPriceSprite(packData)))
			{
				buttonCostImage.spriteName = GetPriceSprite(packData);	
			}

			int resourceAmount = DCGameManager.Instance.Player.ResourceManager.GetResource(packData.CostType).GetAmount();
			//Disable the purchase button and collider if we do not have the resources available, and the FTUE is not complete
			bool isPurchasable = resourceAmount >= packData.Cost;
			// Until the gem store tutorial stage is complete, an unaffordable pack gets its button
			// and collider disabled and grayed. Once that stage is complete the button stays
			// clickable, so BuyPack can show the missing-resources prompt.
			if (!DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0>().GemStoreFTUEComplete)
			{
				buyButton.enabled = isPurchasable;
				buyButton.GetComponent<BoxCollider>().enabled = isPurchasable;
	
				if( !isPurchasable )
				{
					// The disabled color is only swapped in here; the reset at the top of
					// SetupCard restores the default on a later refresh when the pack is
					// affordable.
					buyButton.defaultColor = buyButton.disabledColor;
				}
			}

			buttonCostLabel.color = isPurchasable ? Color.white : Color.red;

			buttonCostImage.gameObject.SetActive(true);
		}
		
		packImage.spriteName = gachaEvent.ImageName;
		
		numCardsLabel.text = packData.TotalCards.ToString();
		minResourcesLabel.text = string.Empty;
		
		if(packData.GuaranteedUniqueRares > 0)
		{
			minRaresGroup.SetActive(true);
			minRaresLabel.text = packData.GuaranteedUniqueRares.ToString();
		}
		else
		{
			minRaresGroup.SetActive(false);
		}
		
		if(packData.GuaranteedUniqueEpics > 0)
		{
			minEpicsGroup.SetActive(true);
			minEpicsLabel.text = packData.GuaranteedUniqueEpics.ToString();
		}
		else
		{
			minEpicsGroup.SetActive(false);
		}
		
		// The discoveries header shows when either guarantee is positive; for example, 1 rare and
		// 0 epics shows the header with only the rares row.
		bool hasDiscoveries = (packData.GuaranteedUniqueRares > 0 || packData.GuaranteedUniqueEpics > 0) ? true: false;
		
		minDiscoveryGroup.SetActive(hasDiscoveries);
		
		LTOName.gameObject.SetActive(false);
		LTOLabel.gameObject.SetActive(false);
		
		// A limited-time offer has a positive Duration or an active date window and uses the job's
		// remaining time. While time remains, the busy group with the countdown replaces the
		// purchase group.
		if (gachaEvent.Duration > 0 || gachaEvent.DateActive())
		{
			numAvailableLabel.gameObject.SetActive(false);	//Set this to false, because buying a pack will end the limited time offer.
			bool available = (mJob.RemainingTime.TotalSeconds > 0) ? true : false;
			
			purchaseGroup.SetActive(!available);
			busyGroup.SetActive(available);
		} 
		else 
		{			
			// Clearing the job stops Update's countdown for an offer with no time window; the
			// overlay and the purchase group are shown instead.
			mJob = null;
			numAvailableLabel.gameObject.SetActive(false);
			unavailableOverlay.SetActive(true);
			purchaseGroup.SetActive(true);
			busyGroup.SetActive(false);
		}
	}
	
	/// <summary>
	/// Asks the resource manager for the cost type's sprite; SetupCard calls this twice per
	/// refresh, once to test for empty and once to assign it.
	/// </summary>
	protected string GetPriceSprite(DCGachaTypeData packData) {
		return DCGameManager.Instance.Player.ResourceManager.GetResource(packData.CostType).GetSpriteName();
	}
	
	/// <summary>
	/// Returns false when the tier reports itself not purchasable, or when it has a cost the player
	/// cannot cover. Only premium packs put their cost into the checked bundle, so for other pack
	/// types the sufficiency check runs on an empty bundle.
	/// </summary>
	protected bool IsPurchaseable(string gachaOfferID)
	{
		DCGachaEventDataManager ev = DCGameManager.Instance.MiscDataManager.GetDataManager<DCGachaEventDataManager>();
		DCGachaEventData gachaEvent = ev.GetData(gachaOfferID);
		DCGachaTypeData packData = gachaEvent.GetTypeData(DCGameManager.Instance.Player.DigSiteLevel);
	
		if (!packData.IsPurchasable())
		{
			return false;	
		}
		
		if(packData.Cost > 0)
		{
			ResourceGob resourceGob = new ResourceGob();
			if(gachaEvent.GetPackType() == DCCardGachaPackType.Premium)
			{
				resourceGob.AddAmount(packData.CostType, packData.Cost);
			}
			if (!DCGameManager.Instance.Player.ResourceManager.HasSufficientResources(resourceGob))
			{
				return false;	
			}
		}

		return true;
	}
	
	protected void BuyPack()
	{
		// A request is already in flight; AwardCardCallback clears the flag when the server
		// answers.
		if(activated)
		{
			Debug.LogWarning("Button already activated, ignoring click");
			return;
		}
		
		DCGachaEventDataManager ev = DCGameManager.Instance.MiscDataManager.GetDataManager<DCGachaEventDataManager>();
		DCGachaEventData gachaEvent = ev.GetData(GachaOfferId);
		DCGachaTypeData packData = gachaEvent.GetTypeData(DCGameManager.Instance.Player.DigSiteLevel);
		
		if(!IsPurchaseable(GachaOfferId))
		{	
			// The insufficient-resources prompt appears only after the gem store tutorial stage is
			// complete; before that, the click returns without any message.
			if(DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0>().GemStoreFTUEComplete)
			{
				var cost = new ResourceGob();
				if(gachaEvent.GetPackType() == DCCardGachaPackType.Premium)
				{
					cost.AddAmount(packData.CostType, packData.Cost);
				}
				Singleton<SimplePopupController>.Instance.ShowResourcesMissingPurchasePrompt(LORNETIALocalization.GetWithArgs("!!STORE_INSUFFICIENT_RESOURCE", DCGameManager.Instance.MiscDataManager.GetDataManager<DCResourceTypesDataManager>().GetDisplayName(packData.CostType), null, null), string.Empty, cost, packData.Cost); //Notify that the player has insufficient resources.
			}
			
			return;	
		}

		// Premium packs need confirmation: the wait indicator, the flag and the request are all
		// inside the confirm callback, so nothing is sent until the player confirms.
		if(gachaEvent != null && gachaEvent.GetPackType () == DCCardGachaPackType.Premium)
		{
			Singleton<SimplePopupController>.Instance.ShowPrompt(LORNETIALocalization.Get("!!STORE_CONFIRM_PURCHASE"), LORNETIALocalization.GetWithArgs("!!STORE_CONFIRM_GACHA", gachaEvent.Name), () =>{
				DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Show(string.Empty);
				activated = true;

				Multiplayer.Multiplayer.CollectTimedGacha(Singleton<SessionManager>.Instance.theSession, GachaOfferId, AwardCardCallback, false);

			});
		}
		else
		{
			DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Show(string.Empty);
			activated = true;
			
			Debug.LogWarning("BuyPack: Calling network!");
			Multiplayer.Multiplayer.CollectTimedGacha(Singleton<SessionManager>.Instance.theSession, GachaOfferId, AwardCardCallback, false);
		}
	}

	/// <summary>
	/// Runs when the server answers the collect request. It clears the in-flight flag first, so a
	/// failed request can be retried. On success it merges duplicate card entries, grants XP,
	/// applies resources and the returned job, logs analytics, then starts the reward sequence.
	/// </summary>
	protected void AwardCardCallback(bool success, Dictionary<string, System.Object> returnData)
	{
		activated = false;
		
		// On failure only the wait indicator is hidden; no returned data is applied.
		if (success == false)
		{
			Debug.LogWarning("Returned a server error!");
			DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();
			return;
		}

		List<Dictionary<string, System.Object>> cardData = TFUtils.LoadList<Dictionary<string,System.Object>>(returnData, "card_list");
		
		Dictionary<string, int> cardTally = new Dictionary<string, int>();
		
		// Sums counts per card name; for example, entries (A,1), (B,2), (A,3) give A=4 and B=2, so
		// each card gets one XP grant and one reward entry.
		foreach (Dictionary<string, System.Object> card in cardData)
		{
			string cardId = TFUtils.LoadString(card, "card_name");
			int count = TFUtils.LoadInt(card, "count");
			
			if (cardTally.ContainsKey(cardId)) {
				cardTally[cardId] += count;
			} else {
				cardTally.Add(cardId, count);
			}
		}

		List<string> discoveries = new List<string>(); //keep track of new discoveries.
		List<DCUICardGachaRewardScreen.CardData> rewardData = new List<DCUICardGachaRewardScreen.CardData>();

		foreach(KeyValuePair<string, int> card in cardTally)
		{			
			string cardName = card.Key;
			int count = card.Value;
			DCCardIdentity cardId = DCGameManager.Instance.Player.Inventory.GetId(cardName);
			// Cards that the local inventory does not know are skipped for XP, quests and reward
			// data, but the raw cardData passed to the screen still includes them.
			if(cardId == null){
				// net issue with cards on server.
				continue;	
			}
			// XP is read before AddXP so the reward screen can animate from the old value.
			int startXp = cardId.XP;
			
			// Checked before AddXP, so the discovery list reflects the inventory as it was before
			// this pack.
			if(!cardId.IsFound)
			{
				discoveries.Add(cardId.CardName);
			}
			
			cardId.AddXP(count);
			
			DCUICardGachaRewardScreen.CardData rd = new DCUICardGachaRewardScreen.CardData{
				card = cardId,
				startXP = startXp
			};
			
			rewardData.Add(rd);
			DCGameManager.Instance.QuestManager.GachaUpdated(count, cardName);
		}
		
		Dictionary<string, System.Object> resources = TFUtils.TryLoadDict(returnData, "updated_resources");
		DCGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(resources);
		
		ResourceGob rewardResources = new ResourceGob();
		Dictionary<string, System.Object> rewards = TFUtils.TryLoadDict(returnData, "rewards");
		
		//Server sends nothing on error.
		if( rewards != null )
		{
			rewardResources.LoadFromDict(rewards);
		}
		
		Dictionary<string, System.Object> job = TFUtils.TryLoadDict(returnData, "timed_gacha_job");
		// The offer's timer is updated only when the server returns a job; otherwise the stored
		// job is left as it was.
		if(job != null)
		{
			DCGameManager.Instance.Player.CardGachaJobManager.UpdateJobFromDict(GachaOfferId, job);
		}

		DCGameManager.Instance.AnalyticsManager.LogGachaDigSite(GachaOfferId);
		foreach (string discovery in discoveries)
		{
			DCGameManager.Instance.AnalyticsManager.LogNewCard(discovery, GachaOfferId);
		}

		// The indicator is hidden only after all state is applied, just before the raw card list,
		// discoveries and rewards go to the screen.
		DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();
		CardGachaScreen.PlayRewardSequence(cardData, discoveries, rewardResources);
	}

	/// <summary>
	/// Subscribes to job updates on every enable. The cost resource is subscribed only once
	/// GachaOfferId is known, which matches the conditions for removal in OnDisable.
	/// </summary>
	protected void OnEnable()
	{
		DCGameManager.Instance.Player.CardGachaJobManager.onJobUpdated += this.OnCardJobUpdated;
		if(GachaOfferId != null)
		{
			DCGachaEventDataManager ev = DCGameManager.Instance.MiscDataManager.GetDataManager<DCGachaEventDataManager>();
			DCGachaEventData gachaEvent = ev.GetData(GachaOfferId);
			DCGachaTypeData packData = gachaEvent.GetTypeData((DCGameManager.Instance.Player.DigSiteLevel));
		
			if(!String.IsNullOrEmpty(packData.CostType)) {
				DCGameManager.Instance.Player.ResourceManager.GetResource(packData.CostType).onResourceUpdated += UpdatedResource;
			}
		}
	}

	protected void OnDisable()
	{
		// The game manager is checked first, because OnDisable also runs while objects are being
		// destroyed.
		if(DCGameManager.Instance)
		{
			DCGameManager.Instance.Player.CardGachaJobManager.onJobUpdated -= this.OnCardJobUpdated;
		}
		
		if(GachaOfferId != null && DCGameManager.Instance)
		{
			DCGachaEventDataManager ev = DCGameManager.Instance.MiscDataManager.GetDataManager<DCGachaEventDataManager>();
			DCGachaEventData gachaEvent = ev.GetData(GachaOfferId);
			DCGachaTypeData packData = gachaEvent.GetTypeData((DCGameManager.Instance.Player.DigSiteLevel));
			
			if(!String.IsNullOrEmpty(packData.CostType)) {
				DCGameManager.Instance.Player.ResourceManager.GetResource(packData.CostType).onResourceUpdated -= UpdatedResource;
			}
		}
	}

	protected void Update()
	{
		// Ticks only while the busy group is shown and a job exists.
		if(busyGroup.activeSelf && mJob != null)
		{
            int remainingSeconds = (int)mJob.RemainingTime.TotalSeconds;
			
            // The cast truncates toward zero, so -0.5 seconds becomes 0 and does not trigger a
            // refresh. Only -1 or less clamps the label to 0 and re-runs SetupCard for the offer.
            if (remainingSeconds < 0)
			{
                remainingSeconds = 0;
				SetupCard(mJob.GachaOfferId);
			}
			
			availableTimeLabel.text =DCFormat.GetFormattedTimeToTwoPlaces(remainingSeconds);
		}
	}
	
	//Callback from the Card Job Manager
	protected void OnCardJobUpdated(DCCardGachaJob job)
	{
		// Jobs for other offers are ignored.
		if (job.GachaOfferId == GachaOfferId)
		{
			SetupCard(job.GachaOfferId);	
		}
	}
	
	protected void UpdatedResource(int amount)
	{
        // The new amount is unused; SetupCard rereads the resource to update the price color and
        // the button state.
        SetupCard(GachaOfferId);		
	}
}
