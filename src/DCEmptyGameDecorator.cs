/*
 * Attaches to an entity and does nothing: blueprint loading, post-load setup and managed updates
 * are all left empty.
 */
using CitiesEngine;
using FixedMath;
using CitiesEngine.Compilers;


[ValidGameModes()]
public class DCEmptyGameDecorator: CGameEntityDecorator
{
    public DCEmptyGameDecorator(
        CGameEntity toDecorate
    ) : base(toDecorate) {}

    public override void LoadFromBlueprint(CBlueprint bp)
    {
    }

    public override void OnDecoratorsLoadedFromBlueprint()
    {
    }

    public override void ManagedUpdate()
    {
    }
}
