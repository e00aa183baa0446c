using UnityEngine;

/// <summary>
/// One day of the daily rewards popup: its day number and icon, marked claimed or locked; a tap
/// shows the day's rewards.
/// </summary>
public class DCDailyRewardItem : MonoBehaviour
{
	public enum ItemStatus
	{
		lastClaimed,
		claimed,
		locked,
		today
	}

	public UILabel DayLabel;
	public UISprite icon;
	public GameObject claimedMark;
	public GameObject lockedMark;
	public TweenPosition jiggleTweenPosition;
	public UIButton button;
	public string rewardId;

	public ItemStatus Status { get; private set; }

	public void SetUpItem(DCDailyRewards reward, ItemStatus status)
	{
		rewardId = reward.RewardId;
		DayLabel.text = reward.DayNumber.ToString();
		icon.spriteName = DCDailyRewardTodayRewardItem.SpriteOf(reward.RewardItemsList[0]);
		ChangeState(status);
		button.onClick.Add(new EventDelegate(() => GetComponentInParent<DCUIDailyRewardController>().showDayRewardDetails(rewardId, gameObject, Status)));
	}

	public void ChangeState(ItemStatus status)
	{
		Status = status;
		claimedMark.SetActive(status == ItemStatus.claimed || status == ItemStatus.lastClaimed);
		lockedMark.SetActive(status == ItemStatus.locked);
	}

	/// <summary>
	/// Today's reward was collected: the day shows as the last claimed.
	/// </summary>
	public void OnClaimReward()
	{
		ChangeState(ItemStatus.lastClaimed);
	}
}
