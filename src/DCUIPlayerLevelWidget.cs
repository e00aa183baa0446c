using UnityEngine;

/// <summary>
/// The player's level, shown in a badge.
/// </summary>
public class DCUIPlayerLevelWidget : MonoBehaviour
{
	public UILabel levelLabel;

	public void SetLevelLabelText(int level)
	{
		levelLabel.text = level.ToString();
	}
}
