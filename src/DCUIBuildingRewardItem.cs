using System;
using UnityEngine;

/// <summary>
/// One building-limit reward of the level-up popup ("Tower +1"): it fades in, and may fly to a
/// place on the HUD.
/// </summary>
public class DCUIBuildingRewardItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel amountLabel;
	public TweenAlpha tweenIn;

	public int RewardAmount { get; private set; }

	public void Populate(string buildingType, int amount)
	{
		RewardAmount = amount;
		nameLabel.text = buildingType;
		amountLabel.text = "+" + amount;
	}

	public void PlayTweenIn()
	{
		tweenIn.ResetToBeginning();
		tweenIn.PlayForward();
	}

	/// <summary>
	/// Flies to the local position after delay seconds, then calls onArrive.
	/// </summary>
	public void TweenToLocation(Vector3 localPosition, float delay, Action onArrive)
	{
		TweenPosition tween = TweenPosition.Begin(gameObject, 0.5f, localPosition, false);
		tween.delay = delay;
		tween.onFinished.Clear();
		tween.AddOnFinished(() => onArrive());
	}
}
