/*
 * Parses building rows of the blueprint tables into blueprints. Every building kind first gets the
 * shared entity datums, then the removal flag, the category and, when the row has one, the
 * footprint with its bounds. Combat towers and nests then add the attack data, while the view
 * parsers add only the shared view datums.
 */
using System;
using System.Collections.Generic;
using FixedMath;

/// <summary>
/// Buildings: whether the player may remove one ("Player Can Remove"; without it they may), the
/// building category ("Building Category", a DCBuildingCategory name) and the grid footprint
/// ("BuildingFootprint", [columns, rows], a DCGrid.Footprint) with the bounds that cover it, one
/// tile high ("BoundsSize").
/// </summary>
public abstract class BlueprintParserEntityBuilding : BlueprintParserEntity
{
	protected BlueprintParserEntityBuilding(string id) : base(id)
	{
	}

	protected override void PopulateData(Dictionary<string, object> dict)
	{
		// Runs first, so the display name and decorator list are added before the building datums.
		base.PopulateData(dict);
		AddBool(dict, "Player Can Remove");
		AddString(dict, "Building Category");

		object footprint;
		// A row without this column adds neither BuildingFootprint nor BoundsSize, and GetDatum on
		// either then throws.
		if (dict.TryGetValue("BuildingFootprint", out footprint))
		{
			// Only the first two items are read, and any further items are ignored.
			List<object> size = (List<object>)footprint;
			DCGrid.Footprint buildingFootprint = new DCGrid.Footprint(Convert.ToInt32(size[0]), Convert.ToInt32(size[1]));
			blueprint.AddDatum("BuildingFootprint", buildingFootprint);
			// Takes the footprint's Width and Length with a height of one, multiplied by
			// DCGrid.TileSize: a footprint 3 wide and 2 long gives (3, 1, 2) times the tile size.
			blueprint.AddDatum("BoundsSize", new FixVector3((Fix64)(long)buildingFootprint.Width, Fix64.One, (Fix64)(long)buildingFootprint.Length) * DCGrid.TileSize);
		}
	}
}

/// <summary>
/// Outpost, town, trap and enhancer rows add nothing beyond the shared building datums.
/// </summary>
public class BlueprintParserEntityBuildingOutpost : BlueprintParserEntityBuilding
{
	public BlueprintParserEntityBuildingOutpost(string id) : base(id)
	{
	}
}

public class BlueprintParserEntityBuildingTown : BlueprintParserEntityBuilding
{
	public BlueprintParserEntityBuildingTown(string id) : base(id)
	{
	}
}

/// <summary>
/// Towers also carry the attack data.
/// </summary>
public class BlueprintParserEntityBuildingCombat : BlueprintParserEntityBuilding
{
	public BlueprintParserEntityBuildingCombat(string id) : base(id)
	{
	}

	protected override void PopulateData(Dictionary<string, object> dict)
	{
		base.PopulateData(dict);
		// Adds the sight, speed, splash, sweep and cone datums, as units do.
		AddAttackData(dict);
	}
}

/// <summary>
/// Nests attack too: each attack spawns their "Spawn Entity".
/// </summary>
public class BlueprintParserEntityBuildingNest : BlueprintParserEntityBuilding
{
	public BlueprintParserEntityBuildingNest(string id) : base(id)
	{
	}

	protected override void PopulateData(Dictionary<string, object> dict)
	{
		base.PopulateData(dict);
		// The attack data includes Spawn Entity, the entity each nest attack spawns.
		AddAttackData(dict);
	}
}

public class BlueprintParserEntityBuildingTrap : BlueprintParserEntityBuilding
{
	public BlueprintParserEntityBuildingTrap(string id) : base(id)
	{
	}
}

public class BlueprintParserEntityBuildingEnhancer : BlueprintParserEntityBuilding
{
	public BlueprintParserEntityBuildingEnhancer(string id) : base(id)
	{
	}
}

/// <summary>
/// View parsers read the View Decorators column and add only the shared view datums.
/// </summary>
public class BlueprintParserEntityBuildingOutpostView : BlueprintParserEntityView
{
	public BlueprintParserEntityBuildingOutpostView(string id) : base(id)
	{
	}
}

public class BlueprintParserEntityBuildingTownView : BlueprintParserEntityView
{
	public BlueprintParserEntityBuildingTownView(string id) : base(id)
	{
	}
}

public class BlueprintParserEntityBuildingCombatView : BlueprintParserEntityView
{
	public BlueprintParserEntityBuildingCombatView(string id) : base(id)
	{
	}
}

public class BlueprintParserEntityBuildingNestView : BlueprintParserEntityView
{
	public BlueprintParserEntityBuildingNestView(string id) : base(id)
	{
	}
}

public class BlueprintParserEntityBuildingTrapView : BlueprintParserEntityView
{
	public BlueprintParserEntityBuildingTrapView(string id) : base(id)
	{
	}
}

public class BlueprintParserEntityBuildingEnhancerView : BlueprintParserEntityView
{
	public BlueprintParserEntityBuildingEnhancerView(string id) : base(id)
	{
	}
}
