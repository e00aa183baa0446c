/*
 * Damage-over-time flags where None is 0 and Poison|Fire combine to 3.
 */
using System;

[Flags]
public enum DOTType
{
	None = 0,
	Poison = 1,
	Fire = 2
}
