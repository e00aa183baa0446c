using CoreEntity;

/// <summary>
/// A decorator of a game entity; its constructor takes the entity, as CDecoratorFactory calls it.
/// </summary>
public abstract class CGameEntityDecorator : EntityDecorator
{
	protected CGameEntityDecorator(CGameEntity toDecorate)
	{
		GameEntity = toDecorate;
	}

	public CGameEntity GameEntity { get; private set; }
}
