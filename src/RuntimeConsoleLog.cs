/// <summary>
/// The console that shows the game's log on the device's screen; its GameObject outlives an app
/// unload (see <see cref="DCAppUnload"/>).
/// </summary>
public class RuntimeConsoleLog : Singleton<RuntimeConsoleLog>
{
	/// <summary>
	/// The console is on screen.
	/// </summary>
	public bool show;
}
