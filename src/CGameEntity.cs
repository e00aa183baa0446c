using System;
using System.Collections.Generic;
using FixedMath;

/// <summary>
/// An entity of the simulation: a building, unit, gate or train car. It is made by the game state
/// from its blueprint; what it does comes from its decorators. The view of it is a CViewEntity.
/// </summary>
public class CGameEntity : CoreEntity.CoreEntity
{
	public delegate void EntityDestroyDelegate(string id, bool immediate);
	public delegate void PositionUpdatedDelegate(FixVector3 position);
	public delegate void OnUpgradeStartedFunction(int upgradeLevel);
	public delegate void OnUpgradeCompletedFunction(int newLevel);

	/// <summary>
	/// The bits of <see cref="Flags"/> that name the entity's team (see CGlobals' entity flags).
	/// </summary>
	public static class EntityFlags
	{
		public const uint Friendly = CGlobals.EntityFlag_GameSpecific_3;
		public const uint Enemy = CGlobals.EntityFlag_GameSpecific_4;
		/// <summary>
		/// A unit (a hero or a monster), as opposed to a building.
		/// </summary>
		public const uint Unit = CGlobals.EntityFlag_GameSpecific_1;
	}

	private FixVector3 position;
	private FixQuaternion rotation = FixQuaternion.identity;

	public event EntityDestroyDelegate onDestroyed;
	public event PositionUpdatedDelegate onPositionUpdated;
	public event OnUpgradeStartedFunction onUpgradeStarted;
	public event Action onUpgradeCanceled;
	public event Action onUpgradeRushed;
	public event OnUpgradeCompletedFunction onUpgradeCompleted;

	public CGameEntity(string id, string entityName, uint flags, FixVector3 position, FixQuaternion rotation, int upgradeLevel, CBlueprint blueprint)
	{
		Id = id;
		EntityName = entityName;
		Flags = flags;
		this.position = position;
		this.rotation = rotation;
		CurrentUpgradeLevel = upgradeLevel;
		Blueprint = blueprint;
		Size = FixVector3.one;
		if (blueprint != null)
		{
			FixVector3 size;
			if (blueprint.TryGetDatum<FixVector3>("BoundsSize", out size))
			{
				Size = size;
			}
			string displayName;
			if (blueprint.TryGetDatum<string>("Display Name", out displayName))
			{
				DisplayName = LORNETIALocalization.Get(displayName);
			}
		}
		if (DisplayName == null)
		{
			DisplayName = entityName;
		}
	}

	public string Id { get; private set; }

	public string EntityName { get; private set; }

	/// <summary>
	/// The name shown to the player (the blueprint's "Display Name", localized).
	/// </summary>
	public string DisplayName { get; private set; }

	/// <summary>
	/// Team and kind bits (CGlobals.EntityFlag_*, EntityFlags).
	/// </summary>
	public uint Flags { get; set; }

	public CBlueprint Blueprint { get; private set; }

	public int CurrentUpgradeLevel { get; private set; }

	/// <summary>
	/// The id of the entity this one has locked on as its target, if any.
	/// </summary>
	public string TargetLockID { get; set; }

	/// <summary>
	/// True once Destroy or DestroyImmediate has been called.
	/// </summary>
	public bool Destroyed { get; private set; }

	/// <summary>
	/// The game state that holds the entity.
	/// </summary>
	public CGameState GameState { get; internal set; }

	/// <summary>
	/// Setting it tells the onPositionUpdated listeners.
	/// </summary>
	public FixVector3 Position
	{
		get { return position; }
		set
		{
			position = value;
			if (onPositionUpdated != null)
			{
				onPositionUpdated(position);
			}
		}
	}

	public FixQuaternion Rotation
	{
		get { return rotation; }
		set { rotation = value; }
	}

	/// <summary>
	/// The size of the entity's box, standing on its position.
	/// </summary>
	public FixVector3 Size { get; set; }

	public FixOrientedBounds BoundingBox
	{
		get
		{
			FixVector3 center = position + new FixVector3(Fix64.Zero, Size.y / (Fix64)2, Fix64.Zero);
			return new FixOrientedBounds(center, Size, rotation);
		}
	}

	/// <summary>
	/// A sphere at the position whose radius is half the box's larger side on the ground.
	/// </summary>
	public SphereBounds BoundingSphere
	{
		get
		{
			Fix64 radius = FixMathUtil.Max(Size.x, Size.z) / (Fix64)2;
			return new SphereBounds(position, radius);
		}
	}

	public void Warp(FixVector3 newPosition, FixQuaternion newRotation)
	{
		rotation = newRotation;
		Position = newPosition;
	}

	public void FireUpgradeStartedEvent(int upgradeLevel)
	{
		if (onUpgradeStarted != null)
		{
			onUpgradeStarted(upgradeLevel);
		}
	}

	public void FireUpgradeRushedEvent()
	{
		if (onUpgradeRushed != null)
		{
			onUpgradeRushed();
		}
	}

	public void FireUpgradeCanceledEvent()
	{
		if (onUpgradeCanceled != null)
		{
			onUpgradeCanceled();
		}
	}

	/// <summary>
	/// Sets the upgrade level at once and tells the onUpgradeCompleted listeners.
	/// </summary>
	public void ForceUpgrade(int newLevel)
	{
		CurrentUpgradeLevel = newLevel;
		if (onUpgradeCompleted != null)
		{
			onUpgradeCompleted(newLevel);
		}
	}

	/// <summary>
	/// Marks the entity destroyed and tells the listeners; the game state drops it at the end of
	/// its next update.
	/// </summary>
	public void Destroy()
	{
		DestroyInternal(false);
	}

	/// <summary>
	/// As Destroy, but the game state drops the entity at once.
	/// </summary>
	public void DestroyImmediate()
	{
		DestroyInternal(true);
	}

	private void DestroyInternal(bool immediate)
	{
		if (Destroyed)
		{
			return;
		}
		Destroyed = true;
		if (onDestroyed != null)
		{
			onDestroyed(Id, immediate);
		}
		if (GameState != null)
		{
			GameState.HandleEntityDestroyed(this, immediate);
		}
	}

	public override string ToString()
	{
		return string.Format("{0} ({1}) level {2} at {3}", EntityName, Id, CurrentUpgradeLevel, position);
	}
}
