/// <summary>
/// Turns a DCModeFlags set into an int bitmask with bit n standing for DCModeType n. Combat sets
/// four bits (AttackerCombat, DefenderCombat, DefenderTutorial, Replay), each other flag sets one,
/// and no flags gives 0.
/// </summary>
public struct DCModeFlagsUtil
{
	public static int ConvertToModeFlagMask(DCModeFlags flags)
	{
		int flagMask = 0;
		if ((flags & DCModeFlags.Combat) != 0)
		{
			flagMask = flagMask | ((1 << (int)DCModeType.AttackerCombat) | (1 <<  (int)DCModeType.DefenderCombat) | (1 <<  (int)DCModeType.DefenderTutorial) | (1 << (int)DCModeType.Replay));
		}
		if ((flags & DCModeFlags.Scout) != 0)
		{
			flagMask = flagMask | (1 << (int)DCModeType.Scout);
		}
		if((flags & DCModeFlags.Outpost) != 0)
		{
			flagMask = flagMask |(1 << (int)DCModeType.Outpost);
		}
		if((flags & DCModeFlags.Editor) != 0)
		{
			flagMask = flagMask |(1 << (int)DCModeType.Editor);
		}
		if((flags & DCModeFlags.Town) != 0)
		{
			flagMask = flagMask |(1 << (int)DCModeType.Town);
		}
		return flagMask;
	}
}
