using System;

/// <summary>
/// The popup that SimplePopupController fills: a title, a body, OK and, for a prompt, Cancel.
/// Either button closes it and calls its callback.
/// </summary>
public class SimplePopupScreen : CUIScreen
{
	public const string UI_SCREEN_ID = "SimplePopup";

	public UILabel titleLabel;
	public UILabel bodyLabel;
	public UIButton okButton;
	public UIButton cancelButton;

	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		titleLabel.text = info.Get<string>("title");
		bodyLabel.text = info.Get<string>("body");
		SetButton(okButton, info.Get<Action>("onOk"));
		SetButton(cancelButton, info.Get<Action>("onCancel"));
		cancelButton.gameObject.SetActive(info.Get<bool>("canCancel"));
		base.PushScreen(info, pushCompleteCallback);
	}

	private void SetButton(UIButton button, Action callback)
	{
		button.onClick.Clear();
		button.onClick.Add(new EventDelegate(() =>
		{
			DCGameManager.Instance.UIManager.QueuePopTo(Id, true);
			if (callback != null)
			{
				callback();
			}
		}));
	}
}
