using UnityEngine;

/// <summary>
/// The HUD's daily reward button: it opens the daily rewards popup, and its badge shows while a
/// reward is ready.
/// </summary>
public class DCUIDailyRewardButton : MonoBehaviour
{
	public GameObject badge;

	/// <summary>
	/// The button is shown.
	/// </summary>
	public bool isActive
	{
		get { return gameObject.activeInHierarchy; }
	}

	private void Awake()
	{
		GetComponent<UIButton>().onClick.Add(new EventDelegate(() => DCGameManager.Instance.UIManager.QueuePush("DailyReward", "Panel_DailyReward", null)));
	}
}
