using System;
using System.Collections.Generic;

/// <summary>
/// Units (heroes and enemies): their size, whether they fly, the attack data and the dash and
/// lunge moves.
/// </summary>
public class BlueprintParserEntityUnit : BlueprintParserEntity
{
	public BlueprintParserEntityUnit(string id) : base(id)
	{
	}

	protected override void PopulateData(Dictionary<string, object> dict)
	{
		base.PopulateData(dict);
		AddFixVector3(dict, "BoundsSize");
		AddBool(dict, "IsAirUnit");
		AddAttackData(dict);
		AddFix64(dict, "Dash Range Min");
		AddFix64(dict, "Dash Range Max");
		AddFix64(dict, "Dash Speed");
		AddFix64(dict, "Dash Cooldown");
		AddFix64(dict, "Dash Windup Time");
		AddFix64(dict, "Dash Evasion Bonus");
		AddFix64(dict, "Lunge Range Min");
		AddFix64(dict, "Lunge Range Max");
		AddFix64(dict, "Lunge Height Min");
		AddFix64(dict, "Lunge Height Max");
		AddFix64(dict, "Lunge Speed");
		AddFix64(dict, "Lunge Dmg Bonus");
		AddFix64(dict, "Lunge Windup Time");
	}
}

public class BlueprintParserEntityUnitView : BlueprintParserEntityView
{
	public BlueprintParserEntityUnitView(string id) : base(id)
	{
	}
}

/// <summary>
/// A hero living in the town: its own decorators ("Resident Decorators" column).
/// </summary>
public class BlueprintParserEntityUnitResident : BlueprintParserEntity
{
	public BlueprintParserEntityUnitResident(string id) : base(id)
	{
	}

	protected override string DecoratorsColumn
	{
		get { return "Resident Decorators"; }
	}
}

/// <summary>
/// The view of a hero living in the town ("Resident View Decorators" column).
/// </summary>
public class BlueprintParserEntityUnitResidentView : BlueprintParserEntityView
{
	public BlueprintParserEntityUnitResidentView(string id) : base(id)
	{
	}

	protected override string DecoratorsColumn
	{
		get { return "Resident View Decorators"; }
	}
}
