/// <summary>
/// Damage result data: target and attacker ids, Fix64 health and armor amounts, and evade and
/// critical flags.
/// </summary>
public struct DamageInfo
{
	public string targetId;

	public string attackerId;

	public FixedMath.Fix64 healthDmg;

	public FixedMath.Fix64 armorDmg;

	public bool isEvaded;

	public bool isCriticalHit;
}
