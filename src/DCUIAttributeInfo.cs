/// <summary>
/// One attribute a card info row shows: its name key, icon, value, what an upgrade adds and the
/// share of a bar it fills.
/// </summary>
public class DCUIAttributeInfo
{
	public string displayName;
	public string iconRef;
	public string valueString;
	public string valueUpgradeDeltaString;
	public float progressValue;
	public bool isUpgradeAvailable;
}
