using CoreEntity;

/// <summary>
/// A decorator of a view entity; its constructor takes the view entity, as CDecoratorFactory calls
/// it.
/// </summary>
public abstract class CViewEntityDecorator : EntityDecorator
{
	protected CViewEntityDecorator(CViewEntity toDecorate)
	{
		ViewEntity = toDecorate;
	}

	public CViewEntity ViewEntity { get; private set; }

	/// <summary>
	/// True when the decorator only works on the view of a game entity; the view entity leaves it
	/// out of a view that has none.
	/// </summary>
	protected virtual bool RequireGameEntity
	{
		get { return true; }
	}

	internal bool RequiresGameEntity
	{
		get { return RequireGameEntity; }
	}
}
