/// <summary>
/// The game's multiplayer singleton, unloaded with the others on an app unload.
/// </summary>
public class DCMultiplayer : Singleton<DCMultiplayer>
{
}
