/// <summary>
/// Singleton of a plain class, held by no GameObject: made on first use, dropped by
/// <see cref="UnloadSingleton"/> so the next use starts afresh.
/// </summary>
public class DetachedSingleton<T> where T : class, new()
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
			}
			return instance;
		}
	}

	public static void UnloadSingleton()
	{
		instance = null;
	}
}
