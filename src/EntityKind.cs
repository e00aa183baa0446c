/// <summary>
/// The family of an entity, as EntityKindHelper.InferEntityKind tells it from a blueprint.
/// </summary>
public enum EntityKind
{
	None,
	Dino,
	Bldg_Enhancer,
	Bldg_Nest,
	Bldg_Turret,
	Bldg_Misc,
}
