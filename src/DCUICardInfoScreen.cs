using System;

/// <summary>
/// A card's info ("CardInfo"): its name.
/// </summary>
public class DCUICardInfoScreen : CUIScreen
{
	public UILabel nameLabel;

	public DCCardIdentity Card { get; private set; }

	/// <summary>
	/// Opens the screen for the card.
	/// </summary>
	public static void Open(DCCardIdentity card)
	{
		CUIScreen.ScreenInfo info = new CUIScreen.ScreenInfo();
		info.Add("card", card);
		DCGameManager.Instance.UIManager.QueuePush("CardInfo", "Panel_CardInfoScreen", info);
	}

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		Card = info.Get<DCCardIdentity>("card");
		nameLabel.text = LORNETIALocalization.Get(DCGameManager.Instance.BlueprintManager.GetBlueprint(Card.ID).GetDatum<string>("Display Name"));
		base.PushScreen(info, pushCompleteCallback);
	}
}
