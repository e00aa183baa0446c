using System;
using System.Collections.Generic;

/// <summary>
/// Game entity blueprints: a display name and the game decorators the entity is built with
/// ("Decorators", a List&lt;string&gt;).
/// </summary>
public abstract class BlueprintParserEntity : BlueprintParser
{
	protected BlueprintParserEntity(string id) : base(id)
	{
	}

	/// <summary>
	/// The row column that lists this blueprint's decorators.
	/// </summary>
	protected virtual string DecoratorsColumn
	{
		get { return "Decorators"; }
	}

	protected override void PopulateData(Dictionary<string, object> dict)
	{
		AddString(dict, "Display Name");
		AddStringList(dict, DecoratorsColumn, "Decorators");
	}

	/// <summary>
	/// The attack shapes the projectile manager and the AI read from an attacker's blueprint, and
	/// what its battle decorators read: sight, speed, flight, healing, splash size, behaviour.
	/// </summary>
	protected void AddAttackData(Dictionary<string, object> dict)
	{
		AddFix64(dict, "Vision Range");
		AddFix64(dict, "Speed");
		AddFix64(dict, "Flight Height");
		AddFix64(dict, "Heal Radius");
		AddFix64(dict, "Heal Amount");
		AddFix64(dict, "Heal Interval");
		AddInt(dict, "Splash Absorb Size");
		AddBool(dict, "Die On Attack");
		AddString(dict, "Spawn Entity");
		AddStringList(dict, "Behavior", "Behavior");
		AddFix64(dict, "Splash Radius");
		AddFix64(dict, "Splash Length");
		AddFix64(dict, "Splash Width");
		AddInt(dict, "Splash Hit Limit");
		AddFix64(dict, "Line Sweep Radius");
		AddFix64(dict, "Line Sweep Start Offset");
		AddInt(dict, "Line Sweep Hit Limit");
		AddFix64(dict, "Cone Radius");
		AddFix64(dict, "Cone Angle");
		AddFix64(dict, "Ally Damage");
	}
}

/// <summary>
/// View entity blueprints: the view decorators ("View Decorators" column, kept as "Decorators"),
/// the prefab name the view is made from, the interact strip prefab shown when it is selected,
/// and the sprite colour and fades.
/// </summary>
public abstract class BlueprintParserEntityView : BlueprintParserEntity
{
	protected BlueprintParserEntityView(string id) : base(id)
	{
	}

	protected override string DecoratorsColumn
	{
		get { return "View Decorators"; }
	}

	protected override void PopulateData(Dictionary<string, object> dict)
	{
		base.PopulateData(dict);
		AddString(dict, "Prefab");
		AddString(dict, "Interact Strip");
		AddColor32(dict, "SpriteColor");
		AddFloat(dict, "FadeInStart");
		AddFloat(dict, "FadeInLength");
		AddFloat(dict, "FadeOutStart");
		AddFloat(dict, "FadeOutLength");
	}
}
