using System;

/// <summary>
/// The offer of the starter bundle (the store's "starter_pack" product); Close closes it.
/// </summary>
public class DCUIBundleOfferPopupScreen : CUIScreen
{
	public const string GLOBAL_ID = "BundleOfferPopup";
	public const string UI_SCREEN_ID = "BundleOfferPopup";

	public UIButton closeButton;

	public override void Setup()
	{
		closeButton.onClick.Add(new EventDelegate(() => DCGameManager.Instance.UIManager.QueuePopTo(Id, true)));
	}
}
