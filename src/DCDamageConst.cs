/// <summary>
/// Both immunity masks equal Poison alone, and the string is a lookup key.
/// </summary>
internal static class DCDamageConst
{
	public const DOTType DOTFlags_BuildingImmunity = DOTType.Poison;

	public const DOTType DOTFlags_ArmorImmunity = DOTType.Poison;

	public const string BlueprintKey_DOTImmuneFlags = "(Combat) DoT Immune Flags";
}
