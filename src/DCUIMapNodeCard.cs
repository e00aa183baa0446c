/*
 * Card for a map node template. It shows the node ID and the generation rates for the four soft
 * resources, read from the template's generationRateGob.
 */
using UnityEngine;

public class DCUIMapNodeCard : MonoBehaviour
{
    public UILabel nodeLabel;
    public UILabel regenSoft1Label;
    public UILabel regenSoft2Label;
    public UILabel regenSoft3Label;
    public UILabel regenSoft4Label;
    public UIEventTrigger activateButton;

    /// <summary>
    /// Despite its name, this holds the map node template passed to Setup.
    /// </summary>
    protected DCMapNodeTemplateData OpponentData;
    protected DCUIOpponentListScreen MapListScreen;

    public void Setup(DCMapNodeTemplateData mapNodeTemplateData, DCUIOpponentListScreen mapListScreen)
    {
        OpponentData = mapNodeTemplateData;
        MapListScreen = mapListScreen;

        nodeLabel.text = mapNodeTemplateData.ID;
        // Each label pairs a fixed prefix with one resource key's amount; a rate of 2 gives "Soft1
        // Regen Rate: 2".
        regenSoft1Label.text = "Soft1 Regen Rate: " + mapNodeTemplateData.generationRateGob.GetAmount("SOFT_1");
        regenSoft2Label.text = "Soft2 Regen Rate: " + mapNodeTemplateData.generationRateGob.GetAmount("SOFT_2");
        regenSoft3Label.text = "Soft3 Regen Rate: " + mapNodeTemplateData.generationRateGob.GetAmount("SOFT_3");
        regenSoft4Label.text = "Soft4 Regen Rate: " + mapNodeTemplateData.generationRateGob.GetAmount("SOFT_4");

        activateButton.onClick.Add(new EventDelegate(HandleActivateButtonClicked));
    }

    protected void HandleActivateButtonClicked()
    {
    }
}
