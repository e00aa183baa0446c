/// <summary>
/// How the level-up popup (DCUILevelUpPopup) is pushed: the id it is known by, which it pops
/// itself with, and its prefab.
/// </summary>
public static class DCUILevelUpPopupScreen
{
	public const string LEVEL_LAYER_USER_FACING_ID = "LevelUpPopup";
	public const string UI_SCREEN_ID = DCUILevelUpPopup.prefabName;
}
