/// <summary>
/// Kinds of asset bundle content, where None is zero and so the default value.
/// </summary>
public enum AssetBundleAssetType
{
	None,
	Character,
	Poster,
	PortraitBig,
	Ability
}
