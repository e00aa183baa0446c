/// <summary>
/// The entity's part in combat. Attacks aimed at an entity whose redirectEntity is set go to that
/// entity instead (a child entity sends them to its parent).
/// </summary>
public class DCCombatDecorator : CGameEntityDecorator
{
	public CGameEntity redirectEntity;

	public DCCombatDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}
}
