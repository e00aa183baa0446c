using UnityEngine;

/// <summary>
/// One reward of a day, as the popup's today panel and day details show it: its icon and amount,
/// and, on a day that gives one of its rewards ("OR"), the button that chooses it.
/// </summary>
public class DCDailyRewardTodayRewardItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel amountLabel;
	public UIButton chooseButton;
	public TweenScale claimTween;
	public ParticleSystem idleParticle;
	public ParticleSystem burstParticle;

	public DCDailyRewardItemInfo Info { get; private set; }

	/// <summary>
	/// A reward's icon: its resource's sprite, or the gacha pack's.
	/// </summary>
	public static string SpriteOf(DCDailyRewardItemInfo info)
	{
		return info.ResourceId.StartsWith("GACHA_") ? "icon_gacha" : DCGameManager.Instance.MiscDataManager.GetDataManager<DCResourceTypesDataManager>().GetSpriteRef(info.ResourceId);
	}

	public void SetUpItem(DCDailyRewardItemInfo info, DCUIDailyRewardController controller, string rewardCondition, bool isLocked)
	{
		Info = info;
		icon.spriteName = SpriteOf(info);
		amountLabel.text = info.Amount.ToString();
		chooseButton.gameObject.SetActive(rewardCondition == "OR");
		chooseButton.onClick.Add(new EventDelegate(() => controller.OnResourceChosen(info.ResourceId)));
		OnClaimButtonStatusChanged(!isLocked);
	}

	/// <summary>
	/// The reward may be claimed (or chosen) now, or not.
	/// </summary>
	public void OnClaimButtonStatusChanged(bool canClaim)
	{
		chooseButton.isEnabled = canClaim;
		idleParticle.gameObject.SetActive(canClaim);
	}

	public void PlayClaimButtonAnim()
	{
		claimTween.ResetToBeginning();
		claimTween.PlayForward();
	}

	public void OnCollectReward()
	{
		burstParticle.gameObject.SetActive(true);
		burstParticle.Play();
	}
}
