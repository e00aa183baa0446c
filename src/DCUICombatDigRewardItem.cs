/*
 * Switches a reward entry between enabled, with an opaque yellow name and a visible shovel icon,
 * and disabled, with the same yellow at about half alpha and no icon.
 */
using UnityEngine;

public class DCUICombatDigRewardItem : MonoBehaviour
{
	public UILabel rewardName;
	public GameObject shovelIcon;

    public void SetupReward(bool enable)
    {
        if (enable) {
            rewardName.color = new Color32(241, 255, 0, 255);
            shovelIcon.SetActive(true);
        } else  {
            rewardName.color = new Color32(241, 255, 0, 132);
            shovelIcon.SetActive(false);
        }
    }
}
