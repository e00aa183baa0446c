using FixedMath;
using UnityEngine;

/// <summary>
/// A floating text over the entity for each hit on it: the damage dealt (health and armour), with
/// a mark and its own prefab on a critical hit, or the evade text when it was evaded.
/// </summary>
public class DCDamageNumbers : CViewMonoBehaviour
{
	[Tooltip("A TextMesh that rises and fades (DCFadeBoobyTrapText), taken from the pool; its colour is the prefab's.")]
	public GameObject textPrefab;
	[Tooltip("The text of a critical hit; textPrefab when empty.")]
	public GameObject criticalTextPrefab;
	[Tooltip("The text of an evaded hit; textPrefab when empty.")]
	public GameObject evadedTextPrefab;
	public string criticalFormat = "{0}!";
	public string evadedText = "MISS";
	[Tooltip("Added to the top of the entity's box.")]
	public Vector3 offset = new Vector3(0f, 1f, 0f);

	private DCHealthDecorator healthDecorator;

	protected override void ViewEntityInitialized()
	{
		if (ViewEntity.GameEntity.TryLookupDecorator(out healthDecorator))
		{
			healthDecorator.onDamageApplied += HandleDamageApplied;
		}
	}

	protected override void ViewEntityToBeDestroyed(bool immediate)
	{
		if (healthDecorator != null)
		{
			healthDecorator.onDamageApplied -= HandleDamageApplied;
		}
	}

	private void HandleDamageApplied(ref DamageInfo info)
	{
		if (textPrefab == null || CGlobals.World_Root == null)
		{
			return;
		}
		string text;
		GameObject prefab = textPrefab;
		if (info.isEvaded)
		{
			text = evadedText;
			prefab = evadedTextPrefab != null ? evadedTextPrefab : textPrefab;
		}
		else
		{
			int amount = (int)(info.healthDmg + info.armorDmg);
			text = info.isCriticalHit ? string.Format(criticalFormat, amount) : amount.ToString();
			if (info.isCriticalHit && criticalTextPrefab != null)
			{
				prefab = criticalTextPrefab;
			}
		}
		CGameEntity entity = ViewEntity.GameEntity;
		Vector3 pos = (Vector3)entity.Position + new Vector3(0f, (float)entity.Size.y, 0f) + offset;
		// The text fades from the colour it has when it spawns, so only its words are set here.
		GameObject obj = PoolManager.FetchChild(prefab, CGlobals.World_Root.transform, pos, Quaternion.identity);
		obj.GetComponent<TextMesh>().text = text;
	}
}
