/*
 * Fills one landscape choice with a name, a description and an icon from Textures/UI, and shows a
 * highlight when it is the current choice. Only unselected items get a click handler. That handler
 * runs the callback stored at Init.
 */
using UnityEngine;


public class DCUILandscapeSelectItem : MonoBehaviour
{

    protected EventDelegate buttonPressCallback;

    [SerializeField]
    protected UILabel nameLabel;
    [SerializeField]
    protected UILabel descriptionLabel;
    [SerializeField]
    protected UITexture iconTexture;
    [SerializeField]
    protected UIButton button;
    [SerializeField]
    protected GameObject selectedHighlight;

    public void Init(string inName, string inDescription, string inTextureName, EventDelegate inCallback, bool isSelected)
    {
        nameLabel.text = inName;
        descriptionLabel.text = inDescription;
        iconTexture.SetTexture("Textures/UI/" + inTextureName);
        selectedHighlight.SetActive(isSelected);

        // The selected item gets neither a callback nor a click handler, so tapping it does
        // nothing.
        if (!isSelected)
        {
            if (inCallback != null)
            {
                buttonPressCallback = inCallback;
            }

            if (button)
            {
                button.onClick.Add(new EventDelegate(HandleButtonPress));
            }
        }
    }

    /// <summary>
    /// Does nothing when Init stored no callback.
    /// </summary>
    public void HandleButtonPress()
    {
        if (buttonPressCallback != null)
        {
            buttonPressCallback.Execute();
        }
    }

}
