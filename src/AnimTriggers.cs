/// <summary>
/// Animation trigger values numbered 0 to 8 in declaration order, with INVALID last.
/// </summary>
public enum AnimTriggers
{
	IDLE,
	WALK,
	START_ATTACK,
	ATTACK,
	STOP_ATTACK,
	DIE,
	SPECIAL1,
	SPECIAL2,
	INVALID
}
