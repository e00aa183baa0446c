/*
 * Bit-flag modes whose values are powers of two, so Combat|Scout equals 3.
 */
using System;

[Flags]
public enum DCModeFlags
{
	Combat = 1,
	Scout = 2,
	Outpost = 4,
	Editor = 8,
	Town = 0x10
}
