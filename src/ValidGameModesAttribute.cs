using System;

/// <summary>
/// The game modes a decorator may be created in (see CDecoratorFactory.DecoratorAllowedInModes):
/// a mode flag mask with one bit per DCModeType. Without arguments, or with the engine's Battle
/// mode, every mode is allowed.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class ValidGameModesAttribute : Attribute
{
	public ValidGameModesAttribute()
	{
		ModeFlags = CGlobals.ModeFlags_All;
	}

	public ValidGameModesAttribute(CGameManager.eMode mode)
	{
		ModeFlags = CGlobals.ModeFlags_All;
	}

	public ValidGameModesAttribute(GameMode modes)
	{
		ModeFlags = (int)modes;
	}

	public int ModeFlags { get; private set; }
}
