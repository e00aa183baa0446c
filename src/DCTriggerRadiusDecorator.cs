using FixedMath;

/// <summary>
/// An entity that acts on what comes within Radius of it (an enhancer's reach).
/// </summary>
public class DCTriggerRadiusDecorator : CGameEntityDecorator
{
	public DCTriggerRadiusDecorator(CGameEntity toDecorate) : base(toDecorate)
	{
	}

	public Fix64 Radius { get; set; }
}
