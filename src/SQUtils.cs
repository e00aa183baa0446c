/// <summary>
/// The game's shared helpers.
/// </summary>
public static class SQUtils
{
	/// <summary>
	/// Forgets the game's cached instances: the pools of PoolManager, whose instances an app unload
	/// destroys with the scene.
	/// </summary>
	public static void FlushCache()
	{
		PoolManager.Clear();
	}
}
