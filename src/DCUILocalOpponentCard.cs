/*
 * Card for a locally stored opponent. It shows the name, description, short creation date and full
 * modification timestamp, and on activation passes the opponent to the list screen's Activate.
 */
using UnityEngine;

public class DCUILocalOpponentCard : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel createdLabel;
    public UILabel modifiedLabel;
    public UIEventTrigger activateButton;

    protected DCOpponentData OpponentData;
    protected DCUIOpponentListScreen MapListScreen;

    public void Setup(DCLocalOpponentData localOpponentData, DCUIOpponentListScreen mapListScreen)
    {
        OpponentData = localOpponentData;
        MapListScreen = mapListScreen;

        titleLabel.text = localOpponentData.PlayerDisplayName;
        descriptionLabel.text = localOpponentData.Description;
        createdLabel.text = "Created: " + localOpponentData.Created.ToShortDateString();
        modifiedLabel.text = "Modified: " + localOpponentData.Modified.ToString();

        // onClick is appended to, not cleared, so each Setup on the same card adds another
        // handler.
        activateButton.onClick.Add(new EventDelegate(HandleActivateButtonClicked));
    }

    protected void HandleActivateButtonClicked()
    {
        MapListScreen.Activate(OpponentData);
    }
}
