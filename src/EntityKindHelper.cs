/*
 * Classifies a blueprint by its Name prefix and Decorators list. Names starting with bldg_ are
 * checked for enhancer, nest, then combat decorators, falling back to Bldg_Misc. Names starting
 * with hero_ give Dino, and anything else gives None.
 */
using System.Collections.Generic;
using System;

public static class EntityKindHelper
{
	public static EntityKind InferEntityKind(CBlueprint bp)
	{
		List<string> decorators = bp.GetDatum<List<string>>("Decorators");
		string name = bp.GetDatum<string>("Name");

		if(MonoExtensions.StartsWithSimple(name, "bldg_") == true)
		{
			// The order sets precedence: a building with both nest and combat decorators is a
			// Bldg_Nest.
			if(decorators.Contains("GameD_Enhancer") == true)
			{
				return EntityKind.Bldg_Enhancer;
			}
			else if(decorators.Contains("GameD_DefenderNest") == true)
			{
				return EntityKind.Bldg_Nest;
			}
			else if(decorators.Contains("GameD_Combat") == true)
			{
				return EntityKind.Bldg_Turret;
			}
			else
			{
				return EntityKind.Bldg_Misc;
			}
		}
		else if(MonoExtensions.StartsWithSimple(name, "hero_") == true)
		{
			return EntityKind.Dino;
		}
		else
		{
			return EntityKind.None;
		}
	}
}
