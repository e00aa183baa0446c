/// <summary>
/// Keeps the asset bundles the game loads. Assets come from the Resources folder here (see
/// <see cref="LORNETIAResourceManager.IsUsingAssetBundles"/>), so no bundle is ever loaded or
/// queued to unload.
/// </summary>
public class LORNETIAAssetBundleManager : LORNETIASingleton<LORNETIAAssetBundleManager>
{
	/// <summary>
	/// Unloads the bundles queued to unload: none here.
	/// </summary>
	public void UnloadQueuedAssetBundles()
	{
	}
}
