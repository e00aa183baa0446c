using System;

/// <summary>
/// A popup screen with a close button: the button calls HandleCloseButtonClicked, which closes
/// the popup.
/// </summary>
public class CUIPopupScreen : CUIScreen
{
	public UIButton closeButton;

	public override void Setup()
	{
		closeButton.onClick.Add(new EventDelegate(HandleCloseButtonClicked));
	}

	protected virtual void HandleCloseButtonClicked()
	{
		DCGameManager.Instance.UIManager.QueuePopTo(Id, true);
	}

	/// <summary>
	/// The popup is on top again.
	/// </summary>
	public virtual void OnFocus()
	{
	}
}
