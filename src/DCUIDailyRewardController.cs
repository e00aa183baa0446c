/*
 * Drives the daily reward popup from the player's daily reward manager. It builds one row item per
 * day, marked claimed, last claimed, today or locked, and a panel for the current reward that
 * counts down while that reward is still locked. Pushing the screen slides it in, and a delayed
 * coroutine plays the show tween and then jiggles the items. Claiming first runs one timed gacha
 * pull per unit of any "GACHA_" reward, each shown by the reward sequence, whose collect button
 * moves to the next pull. After the pulls, CollectReward animates and DoCollect sends the claim;
 * the server callback applies it, plays the claim animation, reloads data and rebuilds the list.
 * Update advances the countdown and shows queued error messages one per frame.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DarkTonic.MasterAudio;
using GarriBex.GameFlow;
using Multiplayer;
using TFCommon;

/**
 *  DCUIDailyRewardController
 * 
 *  Class managing the Daily Reward UI and interaction with GachaRewardSequence
 **/
public class DCUIDailyRewardController: CUIPopupScreen
{
	#region members
    
	/// <summary>
	/// Table holding one DCDailyRewardItem per day; SetUpRewardsList reads both its UITable
	/// children and its UIGrid, so the object needs both components.
	/// </summary>
	public GameObject RewardListTbl;
    public GameObject MainPanelGo;

    public UIGrid TodayRewardIconGrid;
    public UILabel TodayRewardHeaderLbl;
    public UIButton TodayRewardButton;
    public GameObject TodayRewardLockPanel;
    public GameObject TodayRewardGroup;
    public UILabel TodayRewardTimerLbl;
    public TimeSpan TodayRewardTime;

    public GameObject MultipleRewardsPopupPanel;
    public GameObject MultipleRewardsTbl;
    public UIButton MultipleRewardsContinueButton;
    
    public UILabel ClaimedLabel;
    public GameObject TodayGiftIndicator;
    public UITexture TodayGiftBg;
    public UILabel TodayIndicatorDayLbl;

    public GameObject DayRewardCloseupGp;
    public UIGrid DayRewardDetailsGrid;
    public UILabel DayRewardHeader;

    public GameObject FutureDayRewardGp;
    public UILabel FutureDayRewardClaimLbl;

    public GameObject NextRewardGp;
    public UILabel NextRewardTimerLbl;
    public UILabel NextRewardHeaderLbl;

    public UIAtlas oldWestHUD;
    public UIAtlas gameHUD;

    /// <summary>
    /// Seconds DelayPushCompletion waits before firing the opened event, playing the sound and
    /// starting the show tween.
    /// </summary>
    public float delayToShow = 0.5f;
    /// <summary>
    /// Unit of jiggle stagger: item i waits (7 - i%7) units, so at 0.05 day 0 waits 0.35s, day 6
    /// waits 0.05s and day 7 waits 0.35s again, making later days in each group of seven move
    /// first.
    /// </summary>
    public float delayBetweenItemJiggles = 0.05f;

    public GameObject rewardSequenceParent;
    public UISprite checkMark;
    public UITexture glowBurst;

    /// <summary>
    /// Activated only at the end of DelayPushCompletion, after the show tween and jiggle have
    /// started.
    /// </summary>
    public GameObject prospectorTweenRotations;

    public DCUIResourcesDisplay resourcesDisplay;
    public Transform resourceGatherStart;

    /// <summary>
    /// Created once under rewardSequenceParent; its collect button is rewired to
    /// OnContinueGachaRewardSequence so each press advances the gacha pulls.
    /// </summary>
    protected DCUIGachaRewardSequence rewardSequence;

    /// <summary>
    /// Point into rewardItemList at the day before NextCollectionIndex and at that index; a rebuild
    /// does not clear them, so when no day matches they keep their earlier value.
    /// </summary>
    protected DCDailyRewardItem lastClaimedRewardItem;
    protected DCDailyRewardItem todayRewardItem;

    /// <summary>
    /// While true, Update refreshes the timer label each frame and calls FinishedTodayGiftCountDown
    /// once the remaining time reaches zero.
    /// </summary>
    protected bool todayGiftCountDown              = false;
    /// <summary>
    /// Filled by ShowMultipleRewardsPopup; PopScreen turns off the particles of these items before
    /// hiding.
    /// </summary>
    protected List<DCDailyRewardTodayRewardItem> MultipleTodayRewardList;

    protected DCDailyRewards todayReward           = new DCDailyRewards();
    /// <summary>
    /// Empty means there is no current reward, and ClaimButtonPress then does nothing.
    /// </summary>
    protected string todayRewardID                 = string.Empty;
    /// <summary>
    /// Sent with the claim request; cleared on each list setup and set only by OnResourceChosen.
    /// </summary>
    protected string todayRewardChosenResource     = string.Empty;
    /// <summary>
    /// Reward shown in the closeup, compared with todayRewardID when the countdown ends.
    /// </summary>
    protected string currentRewardDetailedID       = string.Empty;

    protected List<DCDailyRewardItem> rewardItemList;
    /// <summary>
    /// Queue of messages; Update shows the oldest one each frame.
    /// </summary>
    protected List<string> errMsgList;
    
    protected CRemoteTweenTrigger tweenTrigger;

    /// <summary>
    /// Gacha pull state: gachaId is the reward key after the "GACHA_" prefix, gachaAmount the pulls
    /// to run and claimedGacha the pulls completed.
    /// </summary>
    protected string gachaId = string.Empty;

    protected int gachaAmount    = 0;
    protected int claimedGacha   = 0;

    protected Action<CUIScreen> pushCompleteCallback;
    protected Action<CUIScreen> popCompleteCallback;
    

    #endregion

    /**
     * ---------------------------------------------------------
     *  Unity events
     * ---------------------------------------------------------
     */
    protected void OnEnable()
    {
        // Lists are recreated on every enable; SetUpRewardsList refills rewardItemList from the
        // children already in the table.
        MultipleTodayRewardList = new List<DCDailyRewardTodayRewardItem>();
        rewardItemList = new List<DCDailyRewardItem>();
        errMsgList = new List<string>();

        // Setup calls this again, but the null check inside makes the second call a no-op.
        CreateGachaRewardSequenceIfNecessary();
    }

    protected void Update()
    {
		if (todayGiftCountDown) 
		{
			// A positive remaining time means today's reward is still locked.
			if(DCGameManager.Instance.Player.DailyRewardManager.RemainingTime.TotalSeconds>0.0f)
			{
				TodayRewardTimerLbl.text = DCGameManager.Instance.Player.DailyRewardManager.RemainingTime.ToString();
			}
			else
			{
				FinishedTodayGiftCountDown();
			}
		}

        // Only one message is taken per frame, so three queued errors appear over three frames.
        if(errMsgList.Count>0)
        {
            string msg = errMsgList[0];
            errMsgList.RemoveAt(0);

            DCGameManager.Instance.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").AddMessage(msg);
        }
    }

    void OnScreenPushed(CUIScreen screen)
    {
        // Makes the UI manager enforce this screen's render depth when a screen push is reported
        // here.
        DCGameManager.Instance.UIManager.EnforceScreenRenderDepth(this, true);
    }

	#region  Push and Pop

	/// <summary>
	/// Order matters: the list must be built before the indicator is placed, because
	/// SetUpRewardsList assigns the todayRewardItem that ChangeTodayIndicatorPosition uses.
	/// </summary>
	public override void Setup()
	{
        ClaimedLabel.gameObject.SetActive(false);
		TodayRewardButton.onClick.Add(new EventDelegate(HandleClaimButtonPress));
        TodayRewardButton.isEnabled = true;

        tweenTrigger = GetComponent<CRemoteTweenTrigger>();

        CreateGachaRewardSequenceIfNecessary();
		SetUpRewardsList();
		
        // Locked shows the indicator as a day number on today's item; unlocked shows the green
        // "today" style.
        if(DCGameManager.Instance.Player.DailyRewardManager.RemainingTime.TotalSeconds>0.0f)
		{
			ChangeTodayIndicatorPosition(false, todayRewardItem);
		}
		else
		{
            ChangeTodayIndicatorPosition(true, todayRewardItem);
		}

        base.Setup();

        resourcesDisplay.Init();
	}

	public override void PushScreen( CUIScreen.ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
    {
        // Resets the main panel to local (0, 770, 0) before the show tween runs.
        MainPanelGo.transform.localPosition = new Vector3(0, 770, 0);

        // The callback is also invoked at the end of this method, while DelayPushCompletion keeps
        // animating afterwards.
        this.pushCompleteCallback = pushCompleteCallback;
		StartCoroutine(DelayPushCompletion());

        resourcesDisplay.Refresh();

        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();

		pushCompleteCallback(this);
    }

	protected IEnumerator DelayPushCompletion()
	{
		yield return new WaitForSeconds(delayToShow);

        DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent("DAILY REWARDS OPENED");
		MasterAudio.PlaySound("SFX_UI_PostmatchWood");
		if(tweenTrigger)
		{
			tweenTrigger.Play("Show", true);
			// Waiting for the longest show tween makes the jiggle start only after the panel has
			// finished appearing.
			yield return new WaitForSeconds(tweenTrigger.GetLongestDuration());
		}
        JiggleItems();

        prospectorTweenRotations.SetActive(true);
	}

    public override void PopScreen(Action<CUIScreen> popCompleteCallback)
    {
        this.popCompleteCallback = popCompleteCallback;

        // Particles are turned off before the Hide tween so they do not stay visible while the
        // panel leaves.
        foreach(DCDailyRewardTodayRewardItem item in MultipleTodayRewardList)
        {
            if(item.idleParticle != null)
            {
                item.idleParticle.gameObject.SetActive(false);
            }

            if(item.burstParticle != null)
            {
                item.burstParticle.gameObject.SetActive(false);
            }
        }

		if(tweenTrigger)
		{
			tweenTrigger.Play("Hide", true);
		}
        StartCoroutine(DelayPopCompletion());

    }

	protected IEnumerator DelayPopCompletion()
	{
		// The base pop runs after a fixed 0.3 seconds, with the callback stored by PopScreen.
		yield return new WaitForSeconds(0.3f);
		base.PopScreen(popCompleteCallback);
	}

    protected override void HandleCloseButtonClicked()
    {
        // Fires the closed event on the current game substate and then queues a pop with the UI
        // manager.
        DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent("DAILY REWARDS CLOSED");
        Singleton<CGameManager>.Instance.UIManager.QueuePop();
    }
   
    #endregion

    #region rewards list
    /**
     * ---------------------------------------------------------
     *  Setup rewards list and its UI elements
     * ---------------------------------------------------------
     */

	// helper function to create gacha sequence if not created yet
	protected void CreateGachaRewardSequenceIfNecessary()
	{
        // Lazy creation; the replay button is hidden whenever the playtest override setting is on.
        if(rewardSequence == null)
        {
            rewardSequence = DCUIGachaRewardSequence.InstantiateOnObject(rewardSequenceParent);
            rewardSequence.SetReplayButtonVisible(!DCGlobals.Settings.Debug_PlaytestOverride);


            // Clearing before adding leaves exactly one collect handler on the button.
            rewardSequence.RewardCollectButton.onClick.Clear();
            rewardSequence.RewardCollectButton.onClick.Add(new EventDelegate(OnContinueGachaRewardSequence));
        }
	}
    /// <summary>
    /// Each reward index i is compared with n = NextCollectionIndex: i == n-1 is last claimed, i
    /// &lt; n-1 claimed, i &gt; n locked, i == n today. With n = 3, days 0 and 1 are claimed, day 2
    /// last claimed, day 3 today and later days locked. The n-1 test comes first because n-1 also
    /// satisfies i &lt; n.
    /// </summary>
    public void SetUpRewardsList()
    {
        TodayGiftIndicator.SetActive(false);

        // True when the table already has children; then existing items are updated in place
        // instead of instantiating prefabs.
        bool isRewardListEmpty = RewardListTbl.GetComponent<UITable>().GetChildList().Count>0;
        // A later show (OnEnable emptied the list) restates the items the table holds.
        if(isRewardListEmpty && rewardItemList.Count == 0)
        {
            rewardItemList.AddRange(RewardListTbl.GetComponentsInChildren<DCDailyRewardItem>());
        }
        todayRewardChosenResource = string.Empty;
        for (int i=0; i<DCGameManager.Instance.Player.DailyRewardManager.Rewards.Count; i++)
        {
            DCDailyRewardItem.ItemStatus rewardItemStatus;
            if(i == DCGameManager.Instance.Player.DailyRewardManager.NextCollectionIndex - 1)
            {
                rewardItemStatus = DCDailyRewardItem.ItemStatus.lastClaimed;
            }
            else if(i < DCGameManager.Instance.Player.DailyRewardManager.NextCollectionIndex)
            {
                rewardItemStatus = DCDailyRewardItem.ItemStatus.claimed;                
            }
            else if(i > DCGameManager.Instance.Player.DailyRewardManager.NextCollectionIndex)
            {
                rewardItemStatus = DCDailyRewardItem.ItemStatus.locked;
            }
            else
            {
                rewardItemStatus = DCDailyRewardItem.ItemStatus.today;
                // Today's reward also fills the today panel, which sets the countdown state.
                SetUpTodayGiftPanel(DCGameManager.Instance.Player.DailyRewardManager.Rewards[i]);
            }
            if(!isRewardListEmpty)
            {
                GameObject rewardItemPrefab = CPrefabs.GetPrefab("DailyReward_Item");
                GameObject rewardItemGameObject = UnityUtils.InstantiateAsChild(rewardItemPrefab, RewardListTbl);

                DCDailyRewardItem rewardItem = rewardItemGameObject.GetComponent<DCDailyRewardItem>();
                if(rewardItem != null)
                {
                    rewardItem.SetUpItem(DCGameManager.Instance.Player.DailyRewardManager.Rewards[i], rewardItemStatus);
                    
                    rewardItemList.Add(rewardItem);

                    rewardItem.gameObject.transform.localPosition = Vector3.zero;
                    rewardItem.gameObject.transform.localScale    = Vector3.one;

                    // Delay depends on position within each group of seven, not on total count.
                    float delayTime             = ((7 - i%7) * delayBetweenItemJiggles);
                    rewardItem.jiggleTweenPosition.delay = delayTime;
                }

                if(i == DCGameManager.Instance.Player.DailyRewardManager.NextCollectionIndex - 1)
                {
                    lastClaimedRewardItem = rewardItem;
                }
                else if(i == DCGameManager.Instance.Player.DailyRewardManager.NextCollectionIndex)
                {
                    todayRewardItem = rewardItem;
                }
                
            }
            else
            {
                // The reuse path indexes rewardItemList by reward index, so it needs at least as
                // many items as rewards, in the same order as the table's children.
                rewardItemList[i].ChangeState(rewardItemStatus);

                if(i == DCGameManager.Instance.Player.DailyRewardManager.NextCollectionIndex - 1)
                {
                    lastClaimedRewardItem = rewardItemList[i];
                }
                else if(i == DCGameManager.Instance.Player.DailyRewardManager.NextCollectionIndex)
                {
                    todayRewardItem = rewardItemList[i];
                }
            }
        }
        // Repositions now and also flags the grid to reposition on its next update.
        RewardListTbl.GetComponent<UIGrid>().Reposition();
        RewardListTbl.GetComponent<UIGrid>().repositionNow = true;

    }
    public void JiggleItems()
    {
        // Items play their jiggle tweens in parallel; the stagger comes only from the delays set
        // when they were created.
        for(int i=0; i<rewardItemList.Count; i++)
        {
            rewardItemList[i].jiggleTweenPosition.PlayForward();
        }
    }
	public void SetUpTodayGiftPanel(DCDailyRewards reward)
    {
        // A null reward leaves the panel as it was.
        if(reward == null)
        {
            return;
        }

        //  Reset everything attached to the Claim Button
        //  This is so that when its broadcasted to all rewards to claim the
        //  DCDailyRewardTodayRewardItem children scrip get toggled, the claim
        //  button stays in one place instead of moving around w/ its children
        TodayRewardButton.transform.localScale = Vector3.one;
        ClaimedLabel.gameObject.SetActive(false);

        //  Reset everything used for the claimed animation
        checkMark.alpha = 0.0f;
        checkMark.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        checkMark.GetComponent<TweenAlpha>().ResetToBeginning();
        checkMark.GetComponent<TweenScale>().ResetToBeginning();
        checkMark.gameObject.SetActive(false);

        glowBurst.alpha = 0.0f;
        glowBurst.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        glowBurst.GetComponent<TweenAlpha>().ResetToBeginning();
        glowBurst.GetComponent<TweenScale>().ResetToBeginning();
        glowBurst.gameObject.SetActive(false);

        todayRewardID = reward.RewardId;
        todayReward = reward;

        List<DCDailyRewardItemInfo> rewards = reward.RewardItemsList;

        string rewardCondition = reward.Reward_Condition;
        bool isLocked = DCGameManager.Instance.Player.DailyRewardManager.RemainingTime.TotalSeconds > 0.0f;

        // Destroy takes effect at the end of the frame, and RepositionGrid lays the grid out again
        // after a 0.1 second delay.
        foreach (Transform child in TodayRewardIconGrid.gameObject.transform)
        {
            Destroy(child.gameObject);
        }        
        TodayRewardIconGrid.Reposition();

        for (int i=0; i < rewards.Count; ++i)
        {
            GameObject todayRewardItemPrefab = CPrefabs.GetPrefab("DailyReward_TodayRewardItem");
            GameObject todayRewardItemGameObject = UnityUtils.InstantiateAsChild(todayRewardItemPrefab, TodayRewardIconGrid.gameObject);

            DCDailyRewardTodayRewardItem item = todayRewardItemGameObject.GetComponent<DCDailyRewardTodayRewardItem>();
            item.SetUpItem(rewards[i], this, rewardCondition, isLocked);

            // Several items are half size, spaced 80 apart from x = -80, so three items sit at
            // -80, 0 and 80; OR rewards raise them to y 18. A single item is full size at the
            // origin.
            if(rewards.Count>1)
            {
                float scale_w = 0.0f;
                if(rewardCondition == "OR")
                {
                    scale_w = 18.0f;
                }
                
                float posX   = -80.0f + i*80.0f; 
                item.transform.localScale    = new Vector3(0.5f, 0.5f, 0.5f);
                item.transform.localPosition = new Vector3(posX, scale_w, 0.0f);
            }
            else
            {
                item.transform.localScale    = Vector3.one;
                item.transform.localPosition = Vector3.zero;
            }
        }

        // The grid sits at y -10, or at y 20 for an OR reward.
        Vector3 gridPos = new Vector3(0.0f, -10.0f, 0.0f);
        if(rewardCondition == "OR")
        {
            gridPos = new Vector3(0.0f, 20.0f, 0.0f);
        }
        StartCoroutine(RepositionGrid(TodayRewardIconGrid, gridPos));

        // Locked: shows the next reward header, lock panel and remaining time, and hides the claim
        // button until the countdown ends.
        if(isLocked)
        {
            TodayRewardHeaderLbl.text = Language.Get("!!NEXT_REWARD");
            TodayRewardLockPanel.SetActive(true);
            TodayRewardTimerLbl.text = DCGameManager.Instance.Player.DailyRewardManager.RemainingTime.ToString();

            todayGiftCountDown = true;

            TodayRewardButton.isEnabled = false;
            TodayRewardButton.gameObject.SetActive(false);
        }
        else
        {
            TodayRewardHeaderLbl.text = Language.Get("!!TODAY_REWARD");
            TodayRewardLockPanel.SetActive(false);
            todayGiftCountDown = false;

            TodayRewardButton.isEnabled = true;
            TodayRewardButton.gameObject.SetActive(true);
        }

        // An OR reward never shows the claim button; OnResourceChosen records the choice and then
        // runs the claim.
        if(rewardCondition == "OR")
        {
            TodayRewardButton.isEnabled = false;
            TodayRewardButton.gameObject.SetActive(false);
        }

        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();
    }
    private void UpdateTownDailyRewardBadge(bool isReady)
    {
        // Stores the ready flag on the manager, then refreshes the badge only if the town HUD
        // screen is found.
        DCGameManager.Instance.Player.DailyRewardManager.isDailyRewardReady = isReady;
        
		DCUITownHUD townHUD;

		DCGameManager.Instance.UIManager.TryGetScreen<DCUITownHUD>("TownHUD", out townHUD);
		if(townHUD != null)
		{
			townHUD.UpdateDailyRewardBadge();
		}
    }
    protected void FinishedTodayGiftCountDown()
	{
		// Runs once when the countdown reaches zero, marking the reward ready and unlocking the
		// panel.
		UpdateTownDailyRewardBadge(true);

		TodayRewardHeaderLbl.text = Language.Get("!!TODAY_REWARD");
		TodayRewardLockPanel.SetActive(false);
		todayGiftCountDown = false;

        TodayRewardButton.transform.localScale = Vector3.one;
		// Button is enabled and shown only when the reward is not an OR choice.
		TodayRewardButton.isEnabled = (todayReward.Reward_Condition != "OR");
		TodayRewardButton.gameObject.SetActive(todayReward.Reward_Condition != "OR");

		// The last claimed day loses its highlight and today's item switches to the today state.
		if(lastClaimedRewardItem != null)
		{
			lastClaimedRewardItem.ChangeState(DCDailyRewardItem.ItemStatus.claimed);
		}

		if(todayRewardItem != null)
		{
			todayRewardItem.ChangeState(DCDailyRewardItem.ItemStatus.today);
		}

		// With the closeup hidden the indicator moves directly; with the closeup on today's
		// reward, closing it also places the indicator.
		if(!DayRewardCloseupGp.activeSelf)
		{
			ChangeTodayIndicatorPosition(true, todayRewardItem);
		}
		else
		{
			if(currentRewardDetailedID == todayRewardID)
			{
				closeDayRewardDetails();
			}
		}

        // Tells each today icon that claiming is now possible.
        foreach (Transform child in TodayRewardIconGrid.gameObject.transform)
        {
            DCDailyRewardTodayRewardItem rewardItem = child.gameObject.GetComponent<DCDailyRewardTodayRewardItem>();
            if(rewardItem != null)
            {
                rewardItem.OnClaimButtonStatusChanged(true);
            }
        }

	}
	#endregion

	#region collect reward
	/**
	 * ---------------------------------------------------------
	 *  Collect Rewards (hit server, continue, and pop self)
	 * ---------------------------------------------------------
	 */
	public void HandleClaimButtonPress()
	{
		// The button always passes false.
		ClaimButtonPress(false);
	}
	public void ClaimButtonPress(bool isForceClose)
    {
		// Nothing to claim until SetUpTodayGiftPanel has set a reward id.
		if(todayRewardID.Equals(string.Empty))
		{
			return;
		}
        TodayRewardButton.isEnabled = false;

        // The badge is cleared before the server call; CollectDailyRewardCallback sets it back on
        // failure.
        UpdateTownDailyRewardBadge(false);

        Dictionary<string, int> rewardItems = DCGameManager.Instance.Player.DailyRewardManager.GetMultipleRewardsList(todayRewardID);

        bool isGachaRewardFound = false;
        foreach(var item in rewardItems)
        {
            // "GACHA_ABC" gives gachaId "ABC" after the 6-character prefix is removed; with
            // several gacha keys only the last one enumerated is kept.
            if(item.Key.StartsWith("GACHA_", StringComparison.Ordinal))
            {
                isGachaRewardFound = true;
                gachaId = item.Key.Substring(6, item.Key.Length-6);
                gachaAmount = item.Value;
            }
            else
            {
                // Non-gacha resources start their gather animation right away, before the server
                // confirms the claim.
                resourcesDisplay.DisplayGather(item.Key, resourceGatherStart.position, item.Value);
            }
        }        
		TodayRewardButton.isEnabled = false;

        // Gacha rewards run all pulls first and collect afterwards; otherwise collection starts
        // directly.
        if(isGachaRewardFound)
        {
            claimedGacha = 0;
            StartCoroutine(OnClaimRewardCo());
        }
        else
        {
            StartCoroutine(CollectReward());   
		}
    }

    public void ShowMultipleRewardsPopup( string condition)
	{
        Dictionary<string, int> rewardItems = DCGameManager.Instance.Player.DailyRewardManager.GetMultipleRewardsList(todayRewardID);
        string rewardCondition = DCGameManager.Instance.Player.DailyRewardManager.GetRewardType(todayRewardID);
        
        // Null or empty reward lists leave the popup closed.
        if((rewardItems == null) || (rewardItems.Count == 0))
        {
            return;
        }

        //  Reset Anims
        TodayRewardButton.transform.localScale = Vector3.one;

        MultipleTodayRewardList.Clear();
        MultipleRewardsPopupPanel.SetActive(true);

        // One item is created per reward key under MultipleRewardsTbl.
        foreach(var item in rewardItems)
        {
            GameObject todayRewardItemPrefab = CPrefabs.GetPrefab("DailyReward_TodayRewardItem");
            GameObject todayRewardItemGameObject = UnityUtils.InstantiateAsChild(todayRewardItemPrefab, MultipleRewardsTbl);

            DCDailyRewardTodayRewardItem rewardItem = todayRewardItemGameObject.GetComponent<DCDailyRewardTodayRewardItem>();
            MultipleTodayRewardList.Add(rewardItem);
        }
        MultipleRewardsTbl.GetComponent<UITable>().Reposition();

        // The continue button is shown only for an AND condition.
        MultipleRewardsContinueButton.gameObject.SetActive(condition == "AND");
    }
	public void CloseMultipleRewardPopup()
	{
		// Closing the popup always goes on to claim.
		ClaimButtonPress(true);
	}

	#region callbacks
    /**
	 * ---------------------------------------------------------
	 *  Callback 
	 * ---------------------------------------------------------
	 */
    protected void CollectDailyRewardCallback(bool success, Dictionary<string, object> return_data)
    {
        // On failure the error is queued for display, the ready flag and badge that the press
        // cleared are restored, and the popup closes without changing claim state.
        if (!success)
        {
            SetErrMsg("Couldn't claim daily reward due to server error.");
            UpdateTownDailyRewardBadge(true);

            HandleCloseButtonClicked();
            return;
        }

        // apply state change before time consuming animations run
        DCGameManager.Instance.Player.DailyRewardManager.ClaimReward();
        // Logs the claimed reward to analytics once the claim is applied.
        DCGameManager.Instance.AnalyticsManager.LogDailyRewardClaimed(todayReward);

        // Each today icon turns off its claim button state and plays its claim animation.
        foreach (Transform child in TodayRewardIconGrid.gameObject.transform)
        {
            DCDailyRewardTodayRewardItem rewardItem = child.gameObject.GetComponent<DCDailyRewardTodayRewardItem>();
            if(rewardItem != null)
            {
                rewardItem.OnClaimButtonStatusChanged(false);
                rewardItem.PlayClaimButtonAnim();
            }
        }
        checkMark.gameObject.SetActive(true);
        checkMark.GetComponent<TweenAlpha>().PlayForward();
        checkMark.GetComponent<TweenScale>().PlayForward();
        

        glowBurst.gameObject.SetActive(true);
        glowBurst.GetComponent<TweenAlpha>().PlayForward();
        glowBurst.GetComponent<TweenScale>().PlayForward();

        // The label starts invisible when activated.
        ClaimedLabel.alpha = 0.0f;
        ClaimedLabel.gameObject.SetActive(true);

        TodayRewardButton.GetComponent<TweenScale>().PlayForward();
        TodayRewardButton.GetComponent<TweenAlpha>().PlayForward();
       
        
        // Server data is reloaded and the list rebuilt in a coroutine so the claim animations can
        // play first.
        StartCoroutine(ReloadServerData(return_data));
    
    }
    public void SetErrMsg( string msg )
    {
        // Messages are shown later by Update, one per frame.
        errMsgList.Add(msg);
    }
	#endregion

	protected IEnumerator CollectReward()
    {
        Debug.Log(">>>> CollectReward >>>>");
        // The wait indicator stays up until the server reply leads to SetUpTodayGiftPanel hiding
        // it.
        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Show(String.Empty);

        foreach (Transform child in TodayRewardIconGrid.GetComponent<UIGrid>().GetChildList())
        {
            DCDailyRewardTodayRewardItem rewardItem = child.gameObject.GetComponent<DCDailyRewardTodayRewardItem>();
            if(rewardItem != null)
            {
                rewardItem.OnCollectReward();
            }
        }
        if(todayRewardItem != null)
        {
            todayRewardItem.OnClaimReward();
        }
       
        // Two seconds give the collect animations time to play before the icons are destroyed and
        // the claim is sent.
        yield return new WaitForSeconds(2.0f);
        foreach (Transform child in TodayRewardIconGrid.gameObject.transform)
        {
            Destroy(child.gameObject);
        }
        
        DoCollect();

        yield return null;
    }
    protected IEnumerator RepositionGrid(UIGrid _grid, Vector3 pos)
    {
        // The short wait lets destroyed children disappear before the grid is laid out and moved
        // to pos.
        yield return new WaitForSeconds(0.1f);

        _grid.Reposition();
        _grid.gameObject.transform.localPosition = pos;

        yield return null;
    }
    protected IEnumerator ReloadServerData(Dictionary<string, object> return_data)
    {
        // Resources come from "updated_resources"; the manager then reloads from the same reply
        // and queues a notification for the next reward time.
        Dictionary<string, object> updated_resource_gob_dict = TFUtils.TryLoadDict(return_data, "updated_resources");
        Singleton<CGameManager>.Instance.Player.ResourceManager.UpdateResourcesFromDict(updated_resource_gob_dict);

        DCGameManager.Instance.Player.DailyRewardManager.LoadFromDict(return_data);
        DCGameManager.Instance.Player.PendingEventLogManager.AddActionRecord(new DCDailyRewardsNotification(DCGameManager.Instance.Player.DailyRewardManager.NextRewardTime));
        // The claim's check mark and glow play out before the rebuild resets them.
        yield return new WaitForSeconds(checkMark.GetComponent<TweenScale>().duration);
        // The rebuild reuses the existing table items and moves the today and last claimed markers
        // to the new index.
        SetUpRewardsList();

		if(DCGameManager.Instance.Player.DailyRewardManager.RemainingTime.TotalSeconds>0.0f)
		{
			ChangeTodayIndicatorPosition(false, todayRewardItem);
		}
		else
		{
            ChangeTodayIndicatorPosition(true, todayRewardItem);
		}

		yield return null;
    }
    public void ChangeTodayIndicatorPosition(bool isToday, DCDailyRewardItem refRewardItem)
	{
        // A null item leaves the indicator where it was.
        if(refRewardItem == null)
        {
            return;
        }

		if(isToday)
		{
			TodayIndicatorDayLbl.text = Language.Get("!!DAY_REWARD_TODAY");
			TodayGiftBg.color = new Color32(3, 236, 34, 255);
		}
		else
		{
			// "{0}" in the day-number text is replaced with the item's own day label.
			TodayIndicatorDayLbl.text = Language.Get("!!DAY_NUMBER").Replace("{0}", refRewardItem.DayLabel.text);
			TodayGiftBg.color = new Color32(246, 234, 186, 255);
		}

        // The indicator copies the item's local position, x, y and z.
        TodayGiftIndicator.transform.localPosition = new Vector3(refRewardItem.gameObject.transform.localPosition.x, refRewardItem.gameObject.transform.localPosition.y, refRewardItem.gameObject.transform.localPosition.z);
        TodayGiftIndicator.gameObject.SetActive(true);
	}

    public void DoCollect()
    {
        // Sends the reward id and chosen resource (empty unless OnResourceChosen set one);
        // CollectDailyRewardCallback handles the reply.
        Multiplayer.Multiplayer.CollectDailyReward(Singleton<SessionManager>.Instance.theSession, todayRewardID, todayRewardChosenResource, CollectDailyRewardCallback);
    }

    public void OnResourceChosen( string resources_id )
    {
		// The choice must be stored before claiming, because DoCollect reads it later.
		todayRewardChosenResource = resources_id;
		CloseMultipleRewardPopup();
    }
	#endregion

	public override void OnFocus()
	{
	}

	protected void OnApplicationFocus(bool focus)
	{
		if ( !focus )
		{
		}
	}

	#region show day reward details
	public void showDayRewardDetails( string _rewardId, GameObject rewardItemObj, DCDailyRewardItem.ItemStatus rItemStatus )
	{
		// An empty id does nothing.
		if(String.IsNullOrEmpty(_rewardId))
		{
			return;
		}

		// Selecting today's reward returns to the today panel; the indicator shows the today style
		// only when no countdown is running.
		if(_rewardId == todayRewardID)
		{
			closeDayRewardDetails();
			ChangeTodayIndicatorPosition(!todayGiftCountDown, todayRewardItem);
		}
		else
		{
			// The id is recorded before the lookup, so it remains set even when the reward is not
			// found.
			currentRewardDetailedID = _rewardId;
			DCDailyRewards rewardDetails = DCGameManager.Instance.Player.DailyRewardManager.GetReward(_rewardId);

			if(rewardDetails == null)
			{
				return;
			}

			DayRewardHeader.text = Language.Get("!!DAILY_FUTURE_REWARD_TITLE").Replace("{0}",rewardDetails.DayNumber.ToString());
			// Claimed and last claimed days say "claimed"; other days show the day on which they
			// can be claimed.
			if(rItemStatus == DCDailyRewardItem.ItemStatus.claimed || rItemStatus == DCDailyRewardItem.ItemStatus.lastClaimed)
			{
				FutureDayRewardClaimLbl.text = Language.Get("!!CLAIMED");
			}
			else
			{
				FutureDayRewardClaimLbl.text = Language.Get("!!FUTURE_REWARD_CLAIM").Replace("{0}", rewardDetails.DayNumber.ToString());
			}
			FutureDayRewardGp.SetActive(true);
			NextRewardGp.SetActive(false);

			List<DCDailyRewardItemInfo> rewards = rewardDetails.RewardItemsList;
			string rewardCondition = rewardDetails.Reward_Condition;
			foreach (Transform child in DayRewardDetailsGrid.gameObject.transform)
			{
				Destroy(child.gameObject);
			}
            DayRewardDetailsGrid.Reposition();

            // Uses the same layout as the today panel, but items are never locked and their claim
            // buttons are off.
            for (int i=0; i < rewards.Count; ++i)
            {
                GameObject todayRewardItemPrefab = CPrefabs.GetPrefab("DailyReward_TodayRewardItem");
                GameObject todayRewardItemGameObject = UnityUtils.InstantiateAsChild(todayRewardItemPrefab, DayRewardDetailsGrid.gameObject);

                DCDailyRewardTodayRewardItem item = todayRewardItemGameObject.GetComponent<DCDailyRewardTodayRewardItem>();
                item.SetUpItem(rewards[i],this,rewardCondition,false);
                item.OnClaimButtonStatusChanged(false);

                if(rewards.Count>1)
                {
                    float scale_w = 0.0f;
                    if(rewardCondition == "OR")
                    {
                        scale_w = 18.0f;
                    }
                    
                    float posX   = -80.0f + i*80.0f; 
                    item.transform.localScale    = new Vector3(0.5f, 0.5f, 0.5f);
                    item.transform.localPosition = new Vector3(posX, scale_w, 0.0f);
                }
                else
                {
                    item.transform.localScale    = Vector3.one;
                    item.transform.localPosition = Vector3.zero;
                }
            }

            Vector3 gridPos = new Vector3(0.0f, -10.0f, 0.0f);

            if(rewardCondition == "OR")
            {
                gridPos = new Vector3(0.0f, 20.0f, 0.0f);
            }
            StartCoroutine(RepositionGrid(DayRewardDetailsGrid, gridPos));

			DCDailyRewardItem refRewardItem = getRewardItem(_rewardId);
			// The last claimed day gets the "today" style; if no row item matches the id,
			// ChangeTodayIndicatorPosition returns without moving.
			if(lastClaimedRewardItem != null && _rewardId == lastClaimedRewardItem.rewardId)
			{
				ChangeTodayIndicatorPosition(true, refRewardItem);
			}
			else
			{
				ChangeTodayIndicatorPosition(false, refRewardItem);
				
			}
			DayRewardCloseupGp.SetActive(true);
			TodayRewardGroup.SetActive(false);
		}
		
	}
	public void closeDayRewardDetails()
	{
        // Puts the indicator back on today's item in the locked or unlocked style before hiding
        // the closeup.
        if(DCGameManager.Instance.Player.DailyRewardManager.RemainingTime.TotalSeconds>0.0f)
		{
			ChangeTodayIndicatorPosition(false, todayRewardItem);
		}
		else
		{
            ChangeTodayIndicatorPosition(true, todayRewardItem);
		}

		DayRewardCloseupGp.SetActive(false);
		TodayRewardGroup.SetActive(true);
	}
	public DCDailyRewardItem getRewardItem(string itemId)
	{
		// Linear search returning the first item with the id, or null when none match.
		for(int i=0; i<rewardItemList.Count; i++)
		{
			if(rewardItemList[i].rewardId == itemId)
			{
				return rewardItemList[i];
			}
		}

		return null;
	}
    #endregion

    #region daily_reward_gacha
    //  Continue the cards reward
    public void OnContinueGachaRewardSequence()
    {        
        // Called by the collect button and after a failed pull. With gachaAmount 3, the first pull
        // comes from ClaimButtonPress, later calls raise claimedGacha to 1 and 2 for two more
        // pulls, and at 3 the state resets and CollectReward runs.
        rewardSequence.ResetRewardSequence();
        
        claimedGacha++;
        if(claimedGacha < gachaAmount)
        {
            StartCoroutine(OnClaimRewardCo());
        }
        else
        {
            claimedGacha = 0;
            gachaId  = string.Empty;
            gachaAmount = 0;
            StartCoroutine(CollectReward());
        }
    }
    protected IEnumerator OnClaimRewardCo()
    {
        // Waits half a second, shows the wait indicator and requests one pull for gachaId;
        // AwardCardCallback handles the reply.
        yield return new WaitForSeconds(0.5f);

        Debug.Log(">>>> OnCliamRewardCo >>>>>");
        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Show(String.Empty);
        Multiplayer.Multiplayer.CollectTimedGacha(Singleton<SessionManager>.Instance.theSession, gachaId, AwardCardCallback,true);
    }

    protected void AwardCardCallback( bool success, Dictionary<string, object> returnData )
    {
        DCGameManager.Instance.UIManager.GetScreen<DCWaitIndicator>("WaitIndicator").Hide();

        // A failed pull still counts toward gachaAmount, so the sequence moves on.
        if (!success)
        {
            Debug.LogWarning("Returned a server error!");
            OnContinueGachaRewardSequence();   //  Just move on if it errors out
            return;
        }

        List<Dictionary<string, object>> cardDicts = TFUtils.LoadList<Dictionary<string,object>>(returnData, "card_list");
        Dictionary<string, int> cardCounts = new Dictionary<string, int>();
        // Counts are summed per card name, so two entries of 2 and 3 for one card give 5.
        foreach (Dictionary<string, object> cardDict in cardDicts)
        {
            string card_name    = TFUtils.LoadString(cardDict, "card_name");
            int count           = TFUtils.LoadInt(cardDict, "count");

            if(cardCounts.ContainsKey(card_name))
            {
                cardCounts[card_name] += count;
            }
            else
            {
                cardCounts.Add(card_name, count);
            }
        }

        List<string> newCards = new List<string>();
        List<DCUICardGachaRewardScreen.CardData> cards = new List<DCUICardGachaRewardScreen.CardData>();
        foreach (KeyValuePair<string, int> p in cardCounts)
        {
            string card_name = p.Key;
            DCCardIdentity card = DCGameManager.Instance.Player.Inventory.GetId(card_name);
            // Cards not in the inventory are skipped.
            if (card == null)
            {
                continue;
            }
            // XP and found state are read before AddXP, so new cards are those not found before
            // this pull.
            int oldXP = card.XP;

            if (!card.IsFound)
            {
                newCards.Add(card.CardName);
            }

            card.AddXP(p.Value);

            DCUICardGachaRewardScreen.CardData cardData = new DCUICardGachaRewardScreen.CardData();
            cardData.card = card;
            cardData.startXP = oldXP;
            cards.Add(cardData);
        }

        // load resources
        Dictionary<string, object> updated_resource_gob_dict = TFUtils.TryLoadDict(returnData, "updated_resources");
        DCGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(updated_resource_gob_dict);

        // load extra resources
        ResourceGob bonusResourceGob = new ResourceGob();
        // Bonus resources from "rewards" are passed to the sequence; an absent dictionary leaves
        // the bonus empty.
        Dictionary<string, object> resourcesDict = TFUtils.TryLoadDict(returnData, "rewards");
        if (resourcesDict != null)
        {
            bonusResourceGob.LoadFromDict(resourcesDict);
        }

        Dictionary<string, object> jobDict = TFUtils.TryLoadDict(returnData, "timed_gacha_job");
        if(jobDict != null)
        {
            // Updates the timed gacha job for this gachaId when the reply includes one.
            DCGameManager.Instance.Player.CardGachaJobManager.UpdateJobFromDict(gachaId, jobDict);
        }
        DCGameManager.Instance.AnalyticsManager.LogGachaDailyReward(gachaId);

        // Claim visuals are hidden so they do not show over the card sequence.
        checkMark.gameObject.SetActive(false);
        glowBurst.gameObject.SetActive(false);
        ClaimedLabel.gameObject.SetActive(false);
        
        PlayRewardSequence(cardDicts, newCards, bonusResourceGob);
    }

    public void PlayRewardSequence(List<Dictionary<string, object>> rewardCards, List<string> newCards, ResourceGob bonusResources)
    {
        // Activates the sequence object and starts it with the raw card entries, new card names
        // and bonus resources.
        rewardSequence.gameObject.SetActive(true);
        rewardSequence.StartSequence(rewardCards, newCards, bonusResources);
    }

	#endregion

}
