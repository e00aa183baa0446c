/*
 * Turns on a list of damage objects one after another as the entity's health falls, and never
 * turns them off again. It can ignore damage from attackers whose name does not match a filter.
 * mCurInd holds the last index switched on.
 */
using UnityEngine;

[AddComponentMenu("Dino City/View MonoBehaviour/Damage GameObject Active")] 
public class DCDamageGOActive : CViewMonoBehaviour 
{
	[System.Serializable]
	public struct Data
	{
		public GameObject go;
		public float healthScale;
	}

	public string attackerNameFilter;
	public Data[] damageGOs;

	DCHealthDecorator mHealthDeco;

	int mCurInd;

	protected override void ViewEntityInitialized ()
	{
		if(ViewEntity.GameEntity.TryLookupDecorator<DCHealthDecorator>(out mHealthDeco))
		{
			mHealthDeco.onDamageApplied += HandleDamageApplied;
		}

		// Initialization hides every object and resets the progress, so damage applied earlier has
		// no effect here.
		for(int i = 0; i < damageGOs.Length; i++)
		{
			if(damageGOs[i].go)
			{
				damageGOs[i].go.SetActive(false);
			}
		}

		mCurInd = -1;
	}

	protected override void ViewEntityToBeDestroyed (bool immediate)
	{
		if(mHealthDeco != null)
		{
			mHealthDeco.onDamageApplied -= HandleDamageApplied;
		}
	}

	void HandleDamageApplied(ref DamageInfo dmgInfo)
	{
		if(dmgInfo.healthDmg <= FixedMath.Fix64.Zero)
		{
			return;
		}

		// If no entity is found for the attacker id, the filter lets the damage through.
		if(!string.IsNullOrEmpty(attackerNameFilter))
		{
			CGameEntity attacker = DCGameManager.Instance.GameState.GetEntity(dmgInfo.attackerId);
			if(attacker != null && attacker.EntityName != attackerNameFilter)
				return;
		}

		float normHealth = (float)(mHealthDeco.Health / mHealthDeco.MaxHealth.value);
		// Nothing new is turned on unless a threshold below has been reached.
		int maxInd = mCurInd;

		// Finds the first index after the current one whose healthScale is at or above the health
		// fraction. For example, with mCurInd -1, scales {0.8, 0.6} and health 0.5, index 0
		// matches first, so only object 0 turns on.
		for(int i = mCurInd+1; i < damageGOs.Length; i++)
		{
			if(damageGOs[i].healthScale >= normHealth)
			{
				maxInd = i;
				break;
			}
		}

		// All objects up to the match are turned on, including any earlier ones that were skipped.
		for(int i = mCurInd+1; i <= maxInd; i++)
		{
			if(damageGOs[i].go)
			{
				damageGOs[i].go.SetActive(true);
			}
		}

		mCurInd = maxInd;
	}
}
