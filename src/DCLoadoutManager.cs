/// <summary>
/// The player's loadouts; ActiveLoadout is the one battles use.
/// </summary>
public class DCLoadoutManager
{
	public DCLoadoutManager()
	{
		ActiveLoadout = new DCLoadout();
	}

	public DCLoadout ActiveLoadout { get; set; }
}
