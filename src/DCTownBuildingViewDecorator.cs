/// <summary>
/// Marks the view of a building of the player's town (the strip's upgrade buttons are for these;
/// the outpost's buildings have no upgrade jobs).
/// </summary>
[ValidGameModes(GameMode.SIEGE)]
public class DCTownBuildingViewDecorator : CViewEntityDecorator
{
	public DCTownBuildingViewDecorator(CViewEntity toDecorate) : base(toDecorate)
	{
	}
}
