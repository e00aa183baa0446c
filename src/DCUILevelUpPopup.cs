/*
 * Level-up popup screen. PushScreen reads the new level and reward data from ScreenInfo and
 * rebuilds the building and resource reward grids from hidden templates, with each item starting
 * transparent. It adds the gate health gain, reports the building changes, raises "LEVEL UP
 * OPENED" and signals completion at once. TweenInRewards then fades the items in one by one. The
 * OK button runs PlayHideAnim, which asks the server for the rewards, plays the hide tweens that
 * pop the screen, and flies building items to the outpost badge. The server reply updates the
 * player's resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DCUILevelUpPopup : CUIScreen
{
    public const string prefabName = "Panel_LevelUp_Popup";

    protected System.Action<CUIScreen> pushCompleteCallback;
    protected System.Action<CUIScreen> popCompleteCallback;

    /// <summary>
    /// Read from "newXPLevel" in PushScreen and shown on the level widget.
    /// </summary>
    protected int newXPLevel;

    [SerializeField]
    protected DCUIPlayerLevelWidget playerLevelWidget;
    [SerializeField]
    protected UIGrid buildingRewardsGrid;
    [SerializeField]
    protected UIGrid resourceRewardsGrid;
    [SerializeField]
    protected UIButton okButton;

    [SerializeField]
    protected DCUIBuildingRewardItem buildingRewardsTemplate;
    [SerializeField]
    protected DCUIResourceRewardItem resourceRewardsTemplate;

    /// <summary>
    /// Filled in grid order by PushScreen and walked in that order by both the fade-in and the
    /// fly-to-badge sequences.
    /// </summary>
    protected List<DCUIBuildingRewardItem> buildingRewardItems = new List<DCUIBuildingRewardItem>();
    protected List<DCUIResourceRewardItem> resourceRewardItems = new List<DCUIResourceRewardItem>();

    [SerializeField]
    protected Animation levelUpAnim;
    [SerializeField]
    protected TweenScale tweenScale;
    [SerializeField]
    protected TweenAlpha tweenAlpha;
    [SerializeField]
    protected TweenAlpha blackoutTweenAlpha;

    public override void Setup() { }

    /// <summary>
    /// info must hold "newXPLevel", "buildingChanges", "resourceRewardTypes" and
    /// "resourceRewardAmounts".
    /// </summary>
    public override void PushScreen(ScreenInfo info, System.Action<CUIScreen> pushCompleteCallback)
    {
        newXPLevel = info.Get<int>("newXPLevel");
        Dictionary<string, int> buildingChanges = info.Get<Dictionary<string, int>>("buildingChanges");
        List<string> resourceRewardTypes = info.Get<List<string>>("resourceRewardTypes");
        List<int> resourceRewardAmounts = info.Get<List<int>>("resourceRewardAmounts");

        gameObject.SetActive(true);
        levelUpAnim.Play();
        playerLevelWidget.SetLevelLabelText(newXPLevel);

        // Cleared first so a reused popup calls PlayHideAnim only once per click.
        okButton.onClick.Clear();
        okButton.onClick.Add(new EventDelegate(PlayHideAnim));

        //Clear building rewards grid
        UnityExtensions.DestroyAllChildren(buildingRewardsGrid.transform);
        // The template stays hidden; each clone is activated individually below.
        buildingRewardsTemplate.gameObject.SetActive(false);
        // The old item references are dropped here, after their grid children were destroyed.
        buildingRewardItems.Clear();

        DCPlayer player = DCGameManager.Instance.Player;
        // Despite its name, this holds the player's current XP level data, whose GateLevel is the
        // level just reached.
        DCPlayerLevelData nextLvlData = DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData;
        CBlueprint gateBlueprint = DCGameManager.Instance.BlueprintManager.GetBlueprint(player.GateCardID);
        string gateName = gateBlueprint.GetDatum<string>("Building Name");
        // Blueprint keys are "<gate name>@<level>". At gate level 3, health 1500 at @3 against
        // 1200 at @2 adds "gatehealth" = 300. Level 1 has no previous level, so it is skipped. Add
        // throws if buildingChanges already has "gatehealth", and int.Parse throws on non-numeric
        // health.
        if (nextLvlData.GateLevel > 1)
        {
            CBlueprint newLevelBP = DCGameManager.Instance.UpgradeManager.GetBlueprint(string.Format("{0}@{1}", gateName, nextLvlData.GateLevel));
            string newHealth = newLevelBP.GetDatum<string>("Health");
            CBlueprint oldLevelBP = DCGameManager.Instance.UpgradeManager.GetBlueprint(string.Format("{0}@{1}", gateName, nextLvlData.GateLevel - 1));
            string oldHealth = oldLevelBP.GetDatum<string>("Health");
            int gateRegenAmount = int.Parse(newHealth) - int.Parse(oldHealth);

            if (gateRegenAmount > 0)
            {
                buildingChanges.Add("gatehealth", gateRegenAmount);
            }
        }

        //Fill with the expected amounts
        foreach (KeyValuePair<string, int> buildingChange in buildingChanges)
        {
            // Only positive changes get an item, but the full dictionary still goes into the
            // notification below.
            if (buildingChange.Value > 0)
            {
                GameObject buildingChangeItem = NGUITools.AddChild(buildingRewardsGrid.gameObject, buildingRewardsTemplate.gameObject);
                buildingChangeItem.name = "Building Reward " + buildingChange.Key;
                buildingChangeItem.SetActive(true);
                // Starts fully transparent so TweenInRewards can reveal it.
                buildingChangeItem.GetComponent<UIWidget>().alpha = 0;

                DCUIBuildingRewardItem item = buildingChangeItem.GetComponent<DCUIBuildingRewardItem>();
                item.Populate(buildingChange.Key, buildingChange.Value);
                buildingRewardItems.Add(item);
            }
        }

        //Push the score to the outpost points badge
        DCGameManager.Instance.Player.PendingEventLogManager.AddActionRecord(new DCOutpostPointsChangeNotification(buildingChanges, 0), true);

        //Reposition buildings
        buildingRewardsGrid.repositionNow = true;

        //Clear resource rewards grid
        UnityExtensions.DestroyAllChildren(resourceRewardsGrid.transform);
        resourceRewardsTemplate.gameObject.SetActive(false);
        resourceRewardItems.Clear();

        //Fill with expected amounts
        for (int i = 0; i < resourceRewardAmounts.Count; i++)
        {
            // Types and amounts are parallel lists matched by index. Each index with a positive
            // amount needs a type entry.
            int rewardAmount = resourceRewardAmounts[i];

            if (rewardAmount > 0)
            {
                string resourceType = resourceRewardTypes[i];

                GameObject resourceItem = NGUITools.AddChild(resourceRewardsGrid.gameObject, resourceRewardsTemplate.gameObject);
                resourceItem.name = "Resource Reward " + resourceType;
                resourceItem.SetActive(true);
                resourceItem.GetComponent<UIWidget>().alpha = 0;

                DCUIResourceRewardItem item = resourceItem.GetComponent<DCUIResourceRewardItem>();
                CResource resource = DCGameManager.Instance.Player.ResourceManager.GetResource(resourceType);
                DCResourceTypesDataManager resourceTypesDataManager = DCGameManager.Instance.MiscDataManager.GetDataManager<DCResourceTypesDataManager>();
                string iconResource = resourceTypesDataManager.GetSpriteRef(resourceType);
                item.Populate(rewardAmount, 0, iconResource);
                resourceRewardItems.Add(item);
            }
        }
        // UIGrid lays out the new children on its next update.
        resourceRewardsGrid.repositionNow = true;
        //Action
        DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent("LEVEL UP OPENED");
        // This always signals success
        this.pushCompleteCallback = pushCompleteCallback;
        this.pushCompleteCallback(this);
    }

    public override void PopScreen(System.Action<CUIScreen> popCompleteCallback)
    {
        // The closed event fires before the pop is reported.
        DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent("LEVEL UP CLOSED");
        // This always signals success.
        this.popCompleteCallback = popCompleteCallback;
        this.popCompleteCallback(this);
    }

    public void TweenInRewards()
    {
        StartCoroutine(TweenInRewardsCo());
    }

    /// <summary>
    /// Buildings start 0.1 s apart, then there is a 0.2 s pause, then resources follow 0.1 s apart.
    /// With 3 buildings and 2 resources, the last resource starts at 0.6 s.
    /// </summary>
    protected IEnumerator TweenInRewardsCo()
    {
        for (int i = 0; i < buildingRewardItems.Count; i++)
        {
            DCUIBuildingRewardItem buildingRewardItem = buildingRewardItems[i];
            buildingRewardItem.PlayTweenIn();

            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < resourceRewardItems.Count; i++)
        {
            DCUIResourceRewardItem resourceRewardItem = resourceRewardItems[i];
            resourceRewardItem.PlayTweenIn();

            yield return new WaitForSeconds(0.1f);
        }
    }

    protected void CollectLevelUpRewardsCallback(bool success, Dictionary<string, object> return_data)
    {
        // The indicator is hidden whatever the outcome. On success, resources are then updated
        // from the server's "updated_resources"; a failure leaves the level unacknowledged.
        DCWaitIndicator.HideIndicator();
        if (!success)
        {
            return;
        }

        Dictionary<string, object> resourceData = TFUtils.TryLoadDict(return_data, "updated_resources");
        DCGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(resourceData);

        //resource from server, do not push to server
        DCGameManager.Instance.Player.PendingEventLogManager.AddActionRecord(new DCCheckLevelUpNotification(0), true);
    }

    /// <summary>
    /// The server request and the tweens start together. The screen is popped when the scale tween
    /// ends, not when the server replies.
    /// </summary>
    public void PlayHideAnim()
    {
        //Collect rewards from the server
        Multiplayer.Multiplayer.CollectPlayerLevelUpRewards(Singleton<SessionManager>.Instance.theSession, CollectLevelUpRewardsCallback);
        DCWaitIndicator.ShowIndicator();

        // Old finished handlers are removed so repeated hides queue only one pop.
        tweenScale.onFinished.Clear();
        tweenScale.AddOnFinished(() =>
        {
            Singleton<CGameManager>.Instance.UIManager.QueuePopTo("LevelUpPopup", true);
        });
        // Resetting first makes each tween replay from its start every time the popup closes.
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();

        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        blackoutTweenAlpha.ResetToBeginning();
        blackoutTweenAlpha.PlayForward();

        TweenRewardsToOutpost();
    }

    /// <summary>
    /// Moves each building item into the HUD overlay panel so it stays visible while the popup
    /// hides. MarkParentAsChanged lets NGUI re-find the item's new panel.
    /// </summary>
    protected void TweenRewardsToOutpost()
    {
        DCUITownHUD townHUD = DCGameManager.Instance.UIManager.GetScreen<DCUITownHUD>("TownHUD");

        for (int i = 0; i < buildingRewardItems.Count; i++)
        {
            DCUIBuildingRewardItem buildingRewardItem = buildingRewardItems[i];

            buildingRewardItem.transform.parent = townHUD.overlayPanel.transform;
            NGUITools.MarkParentAsChanged(buildingRewardItem.gameObject);

            //Calculate by defining a dummy gameobject to report location to from the HUD
            GameObject dummyObj = new GameObject();
            // The temporary object converts the badge's world position into the overlay panel's
            // local space. The offset (-12, 33) is then added to it.
            dummyObj.transform.parent = townHUD.overlayPanel.transform;
            dummyObj.transform.position = townHUD.outpostButtonBadge.transform.position;
            Vector3 finalLocation = dummyObj.transform.localPosition + new Vector3(-12, 33, 0);
            Destroy(dummyObj);

            // Staggered start: item 0 leaves after 0.12 s, item 1 after 0.24 s, and so on.
            float delay = .12f * (i + 1);
            buildingRewardItem.TweenToLocation(finalLocation, delay, () =>
            {
                // On arrival the badge counts up by the item's reward, then the item is destroyed.
                townHUD.outpostButtonBadge.IncrementCount(buildingRewardItem.RewardAmount, 0, true);
                Destroy(buildingRewardItem.gameObject);
            });

        }
    }

}
