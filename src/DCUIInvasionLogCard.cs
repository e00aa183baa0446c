/*
 * Fills a battle-log card from an invasion record and handles taps on it. Setup picks a card
 * template by invader type. The template supplies the sprite, the localized result text and the
 * background colour. Setup also writes the invader's name and level and the time elapsed since the
 * invasion. A click closes the BattleLog screen's details window, highlights the card, moves the
 * world-map camera to the invasion's node or to the town hall, then runs a coroutine that pops a
 * detail window if one is on top. ResetBackgroundColor restores the colour that Setup computed.
 */
using UnityEngine;
using System.Collections;
using System;

public class DCUIInvasionLogCard : MonoBehaviour 
{
    public DCInvasionLog InvasionLog { get; private set; }
    public DCBattleLogCardTemplateData Template { get; private set; }

    public UISprite sprite;
    public UISprite backgroundSprite;
    public UILabel resultsLabel;
    public UILabel opponentNameLabel;
    public UILabel timeLabel;
    public UISprite LevelCircle;
    public UILabel LevelLbl;
    public Color normalColor;
    public Color32 selectedColor;

    /// <summary>
    /// i is the row index. The default -1 gives -1 % 2 == -1 in C#, so an unindexed card takes the
    /// even-row alpha branch.
    /// </summary>
    public void Setup(DCInvasionLog item, int i = -1)
    {
        InvasionLog = item;
        //Set template
        DCBattleLogCardTemplateDataManager _templateManager = DCGameManager.Instance.MiscDataManager.GetDataManager<DCBattleLogCardTemplateDataManager>();
        // Every invader type other than pve gets the PVP template.
        switch (item.InvaderType)
        {
            //Npc
            case DCInvasionLog.InvaderTypeId.pve:
                Template = _templateManager.GetData("InvasionPVE");
                break;
            //Human player
            default:
                Template = _templateManager.GetData("InvasionPVP");
                break;
        }

        //ENM-566 Show the level of each player in each Battle Report List
        if (LevelCircle != null && LevelLbl != null && Template != null)
        {
            // The level badge borrows the template colour, so it is shown only when a template was
            // found. Setup only activates the circle and never hides it here.
            LevelCircle.color = Template.BackgroundColor;
            LevelLbl.text = item.InvaderLevel.ToString();
            LevelCircle.gameObject.SetActive(true);
        }

        // Without a template the card shows a marker text and returns early, so time, colours and
        // the click handler stay unset.
        if (Template == null)
        {
            resultsLabel.text = "NULL TEMPLATE";
            return;
        }
        //Image
        if (sprite != null)
        {
            sprite.spriteName = Template.SpriteName;
        }
        //Text
     
        resultsLabel.text = LORNETIALocalization.Get(Template.ResultText);
       
        //Opps player name
        if (opponentNameLabel != null)
        {
            opponentNameLabel.text = item.InvaderDisplayName;
        }
        
        //Time
        timeLabel.text = string.Empty;
        // Only non-zero units are appended. For example, 1 day, 0 hours and 5 minutes gives "1d
        // 5m", and anything under a minute leaves the label empty.
        TimeSpan diff = TFUtils.ServerTime - item.TimeStamp;
        if (diff.Days > 0)
        {
            timeLabel.text += diff.Days + "d ";
        }
        if (diff.Hours > 0)
        {
            timeLabel.text += diff.Hours + "h ";
        }
        if (diff.Minutes > 0)
        {
            timeLabel.text += diff.Minutes + "m";
        }
        //Background color
        normalColor = Template.BackgroundColor;

        // Rows alternate in transparency. With a template alpha of 1, odd rows end at 0.45 and
        // even rows at 0.65. The result is kept in normalColor for ResetBackgroundColor.
        if (i % 2 == 1)
        {
            normalColor.a -= .55f;
        }
        else
        {
            normalColor.a -= .35f;
        }

        if (backgroundSprite != null)
        {
            backgroundSprite.color = normalColor;
        }

        // The card needs a UIButton on the same object. Set replaces existing handlers, so calling
        // Setup again does not stack clicks. The handler is bound by the method name
        // "OnCardClicked", so renaming that method silently breaks the click.
        UIButton button = GetComponent<UIButton>();
        //Setting as a non-callback version to get around compiler issues
        EventDelegate.Set(button.onClick, new EventDelegate(this, "OnCardClicked"));
    }

    public void OnCardClicked()
    {
        DCUIBattleLogScreen battleLogScreen;
        // Any open details window is closed before this card is highlighted.
        if (DCGameManager.Instance.UIManager.TryGetScreen("BattleLog", out battleLogScreen))
        {
            battleLogScreen.OnClosedBattleDetailsWindow();
        }

        if ((bool)backgroundSprite)
        {
            backgroundSprite.color = selectedColor;
        }

        DCTownEnvironment townEnvrionment = DCGameManager.Instance.ViewState.Environment as DCTownEnvironment;
        if (townEnvrionment != null)
        {
            // With no log or no node id, the camera falls back to the town hall node.
            if (InvasionLog == null || InvasionLog.NodeId == string.Empty)
            {
                DCWorldMapHomeNodeController node = townEnvrionment.worldMapEnvironment.GetTownHallNode();
                if (node != null)
                {
                    node.MoveCameraToNode();
                }
            }
            else
            {
                DCWorldMapNodeController node = townEnvrionment.worldMapEnvironment.GetNodeObject(InvasionLog.NodeId);
                if (node != null)
                {
                    node.MoveCameraToNode();
                }
            }
        }


        StartCoroutine(OpenDetailWindow());
    }

    private IEnumerator OpenDetailWindow()
    {
        // The type must match exactly, so a subclass of the detail window on top is not popped.
        // The coroutine ends right after this check.
        if (DCGameManager.Instance.UIManager.TopScreen().GetType() == typeof(DCUIBattleLogDetailWindow))
        {
            DCGameManager.Instance.UIManager.QueuePop();
        }

        yield break;
    }

    /// <summary>
    /// Uses the alpha-adjusted colour from the last Setup. Before any Setup, normalColor holds
    /// whatever the inspector set.
    /// </summary>
    public void ResetBackgroundColor()
    {
        if ((bool)backgroundSprite)
        {
            backgroundSprite.color = normalColor;
        }
    }
}
