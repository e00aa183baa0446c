/*------
 * This file is a view representation of leaderboard item from webserver
 * --*/
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Setup resets every visible element first and then applies one of four cases in order: anonymous,
/// the local player, non-existent, or another real player. An anonymous entry therefore never gets
/// the local-player highlight, even if its id matches.
/// </summary>
public class DCUILeaderboardItemCard : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel posseLabel;
    public UILabel rankLabel;
    public UISprite posseSprite;
    public UIButton visitButton;
    public UIButton posseButton;
    public UISprite backgroundSprite;

    public Color playerTextColor;
    public Color trophyGainColor;

    /// <summary>
    /// Alpha applied to the whole card widget for entries flagged nonexistplayer.
    /// </summary>
    public float nonExistPlayerAlpha = 0.1f;

    [Header("Developer Resource Display")]

    public GameObject developerResourcesDisplay;
    /// <summary>
    /// Parallel to the five values soft1 to soft4 and medals that Setup passes in debug mode.
    /// ShowResources walks this array's length, so it must not exceed five.
    /// </summary>
    public GameObject[] developerResourcesItems;
    public UILabel[] developerResourcesLabels;
    public UILabel[] developerResourcesRewardLabels;

    [Header("Actual Resource Display")]

    public GameObject actualResourcesDisplay;
    /// <summary>
    /// Parallel to the single medal value that Setup passes outside debug mode, so only one item is
    /// read.
    /// </summary>
    public GameObject[] actualResourcesItems;
    public UILabel[] actualResourcesLabels;
    public UILabel[] actualResourcesRewardLabels;

    /// <summary>
    /// Stored by Setup and read by AttackPlayer to build the opponent data.
    /// </summary>
    protected DCLeaderboardData LeaderboardData;
    protected DCUILeaderboardsScreen LeaderboardScreen;

    public void Setup(DCLeaderboardData leaderboardData, DCUILeaderboardsScreen leaderboardScreen, int listIndex)
    {
        LeaderboardData = leaderboardData;
        LeaderboardScreen = leaderboardScreen;

        // The card may be reused for another entry, so buttons, alpha and displays are reset here.
        // The branches below only hide buttons.
        if (visitButton)
        {
            visitButton.gameObject.SetActive(true);
        }
        if (posseButton)
        {
            posseButton.gameObject.SetActive(false);
        }
        GetComponent<UIWidget>().alpha = 1f;

        nameLabel.text = leaderboardData.Name;
        posseLabel.text = string.Empty;
        // Keeps the name label's x and pins its local y to -50.
        nameLabel.transform.localPosition = new Vector3(nameLabel.transform.localPosition.x, -50f, 0);
        levelLabel.text = leaderboardData.Level;
        // A rank of 12 is shown as "12.".
        rankLabel.text = leaderboardData.Rank + ".";

        if (backgroundSprite)
        {
            // Only odd-indexed rows show the background, giving alternate stripes.
            backgroundSprite.enabled = listIndex % 2 == 1;
        }

        // White is the default; SetLabelColors then turns the rank label black.
        SetLabelColors(Color.white);

        if (developerResourcesDisplay)
        {
            developerResourcesDisplay.SetActive(false);
        }
        if (actualResourcesDisplay)
        {
            actualResourcesDisplay.SetActive(false);
        }

        //Player name
        if (leaderboardData.anonymousplayer)//Disable for anonymousplayer
        {
            if (visitButton)
            {
                visitButton.gameObject.SetActive(false);
            }
        }
        else if (leaderboardData.Id == Singleton<SessionManager>.Instance.PlayerID)
        {
            SetLabelColors(playerTextColor);

            if (visitButton)
            {
                visitButton.gameObject.SetActive(false);
            }
            if (posseButton)
            {
                posseButton.gameObject.SetActive(false);
            }
        }
        else if (leaderboardData.nonexistplayer)// THis is for nonexistplayer
        {
            if (visitButton)
            {
                visitButton.gameObject.SetActive(false);
            }
            //ENM-1610 & ENM-4559 Make nonexist player more apparent
            GetComponent<UIWidget>().alpha = nonExistPlayerAlpha;
            
        }
        else if (visitButton)
        {
            // Only other, real, non-anonymous players get the attack handler. It is cleared first,
            // so running Setup again on the same card keeps a single handler.
            visitButton.onClick.Clear();
            visitButton.onClick.Add(new EventDelegate(AttackPlayer));
        }

        if (DCGlobals.Settings.Debug_ShowLeaderboardRewards)
        {
            int[] resources = new int[] { leaderboardData.soft1, leaderboardData.soft2, leaderboardData.soft3, leaderboardData.soft4, leaderboardData.MedalCount };
            int[] rewards = new int[] { leaderboardData.rewardSoft1, leaderboardData.rewardSoft2, leaderboardData.rewardSoft3, leaderboardData.rewardSoft4, leaderboardData.MedalReward };

            // The debug setting shows all four soft resources plus medals with their rewards.
            // Otherwise only the medal count is shown, with a fixed reward of 0.
            ShowResources(resources, rewards, developerResourcesDisplay, developerResourcesItems, developerResourcesLabels, developerResourcesRewardLabels, leaderboardData.Id == Singleton<SessionManager>.Instance.PlayerID);
        }
        else
        {
            int[] resources = new int[] { leaderboardData.MedalCount };
            int[] rewards = new int[] { 0 };

            ShowResources(resources, rewards, actualResourcesDisplay, actualResourcesItems, actualResourcesLabels, actualResourcesRewardLabels, leaderboardData.Id == Singleton<SessionManager>.Instance.PlayerID);
        }
    }

    /// <summary>
    /// Loops over the item GameObject array's length. Amounts, rewards and amount labels are
    /// indexed at each i without a length check, so they need at least that many entries. Reward
    /// labels are checked by length and by null. The display object is activated without a null
    /// check.
    /// </summary>
    protected void ShowResources(int[] resourceAmounts, int[] resourceRewards, GameObject resourcesDisplayGameObject,
                                    GameObject[] resourceItemGameObjectList, UILabel[] resourceItemLabelList, UILabel[] resourceRewardsItemLabelList, bool isPlayerItem)
    {
        resourcesDisplayGameObject.SetActive(true);

        for (int i = 0; i < resourceItemGameObjectList.Length; i++)
        {
            int resourceAmount = resourceAmounts[i];
            int resourceReward = resourceRewards[i];

            // "N0" adds group separators and no decimals, e.g. 12345 becomes "12,345" in an
            // English culture.
            resourceItemLabelList[i].text = resourceAmount.ToString("N0");
            resourceItemLabelList[i].color = Color.white;

            if (i < resourceRewardsItemLabelList.Length)
            {
                UILabel resourceRewardLabel = resourceRewardsItemLabelList[i];

                if (resourceRewardLabel)
                {
                    // A zero reward is drawn white with a black outline. Any other value gets a
                    // "+" prefix and trophyGainColor, e.g. 250 becomes "+250".
                    if (resourceReward == 0)
                    {
                        resourceRewardLabel.text = resourceReward.ToString("N0");
                        resourceRewardLabel.color = Color.white;
                        resourceRewardLabel.effectColor = Color.black;
                    }
                    else
                    {
                        resourceRewardLabel.text = "+" + resourceReward.ToString("N0");
                        resourceRewardLabel.color = trophyGainColor;
                    }
                }
            }
            

            // On the local player's row, playerTextColor overrides the colours set above.
            if (isPlayerItem)
            {
                if (i < resourceItemLabelList.Length)
                {
                     resourceItemLabelList[i].color = playerTextColor;
                }
                if (i < resourceRewardsItemLabelList.Length)
                {
                    resourceRewardsItemLabelList[i].color = playerTextColor;
                }
                    
            }
        }
    }

    /// <summary>
    /// White gives a white name and a black rank. Any other colour is used for both labels, and the
    /// rank gets a black outline. The white case leaves the rank's outline as it was.
    /// </summary>
    protected void SetLabelColors(Color color)
    {
        nameLabel.color = color;
        rankLabel.color = color == Color.white ? Color.black : color;

        if (color != Color.white)
        {
            rankLabel.effectColor = Color.black;
        }
    }

    /// <summary>
    /// Packs the entry into a dictionary for DCServerOpponentData and stores the result as the last
    /// selected opponent. It then opens the loading screen, whose completion switches to game mode
    /// 8. The expiration is the current server epoch time, and VisitOnly is true unless the debug
    /// setting allows attacks.
    /// </summary>
    public void AttackPlayer()
    {
        Debug.Log("H: Attack to : " + LeaderboardData.Name + "(" + LeaderboardData.Id + ")");
        Dictionary<string, object> loadData = new Dictionary<string, object>();
        loadData.Add("DisplayName", LeaderboardData.Name);
        loadData.Add("UserID", LeaderboardData.Id);
        loadData.Add("OpponentLevel", LeaderboardData.Level);
        loadData.Add("MedalAmount", LeaderboardData.MedalCount);
        loadData.Add("Soft1RewardAmount", LeaderboardData.rewardSoft1);
        loadData.Add("Soft2RewardAmount", LeaderboardData.rewardSoft2);
        loadData.Add("Soft3RewardAmount", LeaderboardData.rewardSoft3);
        loadData.Add("Soft4RewardAmount", LeaderboardData.rewardSoft4);
        loadData.Add("MedalRewardAmount", LeaderboardData.MedalReward);
        loadData.Add("nodeId", string.Empty);
        loadData.Add("ExpirationTime", TFUtils.EpochTime(TFUtils.ServerTime));
        loadData.Add("VisitOnly", !DCGlobals.Settings.Debug_AllowLeaderboardAttacks);

        DCServerOpponentData opponentData = new DCServerOpponentData();
        opponentData.LoadFromDict(loadData);

        DCGameManager.Instance.Player.OpponentManager.LastSelectedOpponent = (DCServerOpponentData)opponentData;

        Action onFinish = () =>
       {
           DCGameManager.Instance.GameModeManager.ChangeGameMode(8, null);
       };

        CUILoadingScreen loadingScreen = DCGameManager.Instance.UIManager.GetScreen<CUILoadingScreen>("Loading");

        // Without a loading screen the opponent is still stored, but no mode change happens.
        if (loadingScreen)
        {
            loadingScreen.Activate(onFinish);
            loadingScreen.ShowProgressBar(true);
            loadingScreen.SetLoadProgress(0f);
        }
    }
}
