using UnityEngine;

/// <summary>
/// One resource reward of the level-up popup: its icon and amount; it fades in.
/// </summary>
public class DCUIResourceRewardItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel amountLabel;
	public TweenAlpha tweenIn;

	/// <summary>
	/// Shows amount and bonusAmount together, with the resource's icon sprite.
	/// </summary>
	public void Populate(int amount, int bonusAmount, string iconSpriteRef)
	{
		amountLabel.text = (amount + bonusAmount).ToString();
		icon.spriteName = iconSpriteRef;
	}

	public void PlayTweenIn()
	{
		tweenIn.ResetToBeginning();
		tweenIn.PlayForward();
	}
}
