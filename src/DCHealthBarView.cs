using FixedMath;
using UnityEngine;

/// <summary>
/// Puts a health bar over the entity and keeps it on its DCHealthDecorator: the team's colours,
/// the entity's level, a width by its maximum health; armour while it has some, else health once
/// it is hurt (only the level icon at full health); a flash on each hit that is not evaded.
/// </summary>
public class DCHealthBarView : CViewMonoBehaviour
{
	public DCUIHealthBar healthBarPrefab;
	[Tooltip("Added to the top of the entity's box.")]
	public Vector3 offset = new Vector3(0f, 0.5f, 0f);

	private DCHealthDecorator healthDecorator;

	public DCUIHealthBar HealthBar { get; private set; }

	protected override void ViewEntityInitialized()
	{
		if (healthBarPrefab == null || !ViewEntity.GameEntity.TryLookupDecorator(out healthDecorator))
		{
			return;
		}
		CGameEntity entity = ViewEntity.GameEntity;
		HealthBar = UnityUtils.InstantiateAsChild<DCUIHealthBar>(healthBarPrefab.gameObject, ViewEntity.RootGameObject);
		HealthBar.transform.localPosition = new Vector3(0f, (float)entity.Size.y, 0f) + offset;
		HealthBar.SetTeamColor((int)(entity.Flags & (CGameEntity.EntityFlags.Friendly | CGameEntity.EntityFlags.Enemy)));
		HealthBar.SetLevelNumber(entity.CurrentUpgradeLevel);
		HealthBar.SetBarSize((float)healthDecorator.MaxHealth.value);

		healthDecorator.onDamageApplied += HandleDamageApplied;
		healthDecorator.onHealthUpdated += HandleHealthUpdated;
		HandleHealthUpdated(healthDecorator.Health, healthDecorator.MaxHealth.value);
	}

	protected override void ViewEntityToBeDestroyed(bool immediate)
	{
		if (healthDecorator != null)
		{
			healthDecorator.onDamageApplied -= HandleDamageApplied;
			healthDecorator.onHealthUpdated -= HandleHealthUpdated;
		}
	}

	private void HandleDamageApplied(ref DamageInfo info)
	{
		if (!info.isEvaded)
		{
			HealthBar.FlashHealthBar(false);
		}
	}

	private void HandleHealthUpdated(Fix64 health, Fix64 maxHealth)
	{
		Fix64 maxArmor = healthDecorator.MaxArmor.value;
		if (healthDecorator.Armor > Fix64.Zero && maxArmor > Fix64.Zero)
		{
			HealthBar.State = DCUIHealthBar.VisibilityState.Armor;
			HealthBar.SetArmorFill((float)(healthDecorator.Armor / maxArmor));
		}
		else if (health < maxHealth)
		{
			HealthBar.State = DCUIHealthBar.VisibilityState.Health;
		}
		else
		{
			HealthBar.State = DCUIHealthBar.VisibilityState.HealthIconOnly;
		}
		HealthBar.SetHealthFill(maxHealth > Fix64.Zero ? (float)(health / maxHealth) : 0f);
		HealthBar.SetHealthAmount(health, maxHealth);
	}
}
