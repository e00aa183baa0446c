using System;
using UnityEngine;

/// <summary>
/// The digsite's widget, one for all digsites: its upgrade countdown.
/// </summary>
public class DCUIComboCountdownWidget : MonoBehaviour
{
	public const string prefabName = "UI_ComboCountdownWidget";

	public static DCUIComboCountdownWidget Instance { get; set; }

	public CUICountdownWidget UpgradeWidget;

	public void InitUpgradeMeter(int startTime, int duration, Action onDone)
	{
		UpgradeWidget.Init(startTime, duration, onDone);
	}
}
