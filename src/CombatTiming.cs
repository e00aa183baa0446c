/*
 * Loads combat timing settings from parsed data dictionaries into three small structs: attacker
 * stages, defender stages and timer warnings. Each struct's LoadFromDict reads its own keys
 * through TFUtils. Each LoadAllFromDict sizes an array to the outer dictionary's entry count and
 * fills slot i from the nested entry "stage_i".
 */
using System.Collections.Generic;
using FixedMath;

public struct AttackerCombatStage
{
	public Fix64 roundTime;
	public Fix64 secondsPerEnergy;
	public int energyMax;

	public static AttackerCombatStage LoadFromDict(Dictionary<string, object> dict)
	{
		AttackerCombatStage newStage;

		newStage.roundTime = TFUtils.LoadFix64FromFloat(dict, "round_time");
		newStage.secondsPerEnergy = TFUtils.LoadFix64FromFloat(dict, "seconds_per_energy");
		newStage.energyMax = TFUtils.LoadInt(dict, "energy_max");

		return newStage;
	}

	/// <summary>
	/// Expects the outer dictionary to hold only the keys stage_0 up to stage_{Count-1}. With three
	/// entries it reads stage_0, stage_1 and stage_2 in order, so the array index matches the stage
	/// number. An empty dictionary yields an empty array.
	/// </summary>
	public static AttackerCombatStage[] LoadAllFromDict(Dictionary<string, object> dict)
	{
		AttackerCombatStage[] stages = new AttackerCombatStage[dict.Count];


		for(int i = 0; i < stages.Length; i++)
		{
			Dictionary<string, object> curDict = TFUtils.LoadDict(dict, "stage_" + i);
			stages[i] = LoadFromDict(curDict);
		}

		return stages;
	}
}

public struct DefenderCombatStage
{
	public Fix64 roundTime;
	public Fix64 nestTimeBonus;
	
	public static DefenderCombatStage LoadFromDict(Dictionary<string, object> dict)
	{
		DefenderCombatStage newStage;
		
		newStage.roundTime = TFUtils.LoadFix64FromFloat(dict, "round_time");
		newStage.nestTimeBonus = TFUtils.LoadFix64FromFloat(dict, "nest_time_bonus");

		return newStage;
	}
	
	public static DefenderCombatStage[] LoadAllFromDict(Dictionary<string, object> dict)
	{
		DefenderCombatStage[] stages = new DefenderCombatStage[dict.Count];
		
		
		for(int i = 0; i < stages.Length; i++)
		{
			Dictionary<string, object> curDict = TFUtils.LoadDict(dict, "stage_" + i);
			stages[i] = LoadFromDict(curDict);
		}
		
		return stages;
	}
}

public struct TimerWarning
{
	public Fix64 timeLeft;
	public string displayMessage;

	public static TimerWarning LoadFromDict(Dictionary<string, object> dict)
	{
		TimerWarning newWarning;
		newWarning.timeLeft = TFUtils.LoadFix64FromFloat(dict, "time_left");
		newWarning.displayMessage = TFUtils.LoadString(dict, "message");
		
		return newWarning;
	}
	
	/// <summary>
	/// Uses the same stage_i key scheme as the combat stage loaders, so warnings are ordered by
	/// that index and not by timeLeft.
	/// </summary>
	public static TimerWarning[] LoadAllFromDict(Dictionary<string, object> dict)
	{
		TimerWarning[] stages = new TimerWarning[dict.Count];
		
		
		for(int i = 0; i < stages.Length; i++)
		{
			Dictionary<string, object> curDict = TFUtils.LoadDict(dict, "stage_" + i);
			stages[i] = LoadFromDict(curDict);
		}
		
		return stages;
	}
}
