/// <summary>
/// The player's info singleton, unloaded with the others on an app unload.
/// </summary>
public class PlayerInfoScript : Singleton<PlayerInfoScript>
{
}
