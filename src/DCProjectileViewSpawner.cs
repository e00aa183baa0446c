/*
 * Shows a shot in the scene by cycling through spawn transforms, placing a fire effect and a
 * projectile view at the chosen one, and playing a sound. The effect and the projectile each need
 * a spawn transform and log an error without one. The projectile view appears only when
 * alwaysShowProjectile is set or the attacker entity still exists in the game state. Each object
 * is either fetched from the pool or instantiated under the world root.
 */
using UnityEngine;
using Velnonor.Client;
using DarkTonic.MasterAudio;

[AddComponentMenu("Dino City/Projectiles/Projectile Spawner")]
public class DCProjectileViewSpawner : MonoBehaviour
{
	[Tooltip("Prefab that represents the projectile in the scene.")]
	public DCProjectileView projectilePrefab;
	[Tooltip("Effect prefab that is shown where the projectile gets fired from.")]
	public GameObject fireEffectPrefab;
	public bool fireEffectPrefabUsePool = true;
	[Tooltip("All the positions that a projectile can be fired from.")]
	public Transform[] spawnPositions;
	[Tooltip("Don't let projectile manager call Spawn for this instance.")]
	public bool ignoreFireSpawn = false;
	[Tooltip("Always spawn projectile even if there's no projectile info passed (ie. when there's a target).  Useful for manually activated turrets.")]
	public bool alwaysShowProjectile = false;

	/// <summary>
	/// Index of the next spawn transform, advanced on each Spawn and wrapping after the last one.
	/// With three positions the sequence is 0, 1, 2, 0.
	/// </summary>
	protected int spawnPosIndex = 0;

	[SoundGroup]
	public string ProjectileSFX;

	public void Spawn(DCProjectile projectile)
	{
		Transform spawnTransform = null;

		if (spawnPositions != null && spawnPositions.Length > 0)
		{
			spawnTransform = spawnPositions[spawnPosIndex];
			spawnPosIndex = spawnPosIndex == spawnPositions.Length - 1 ? 0 : spawnPosIndex + 1;
		} 

		if (fireEffectPrefab != null)
		{
			if (spawnTransform != null)
			{
				if (fireEffectPrefabUsePool)
				{
					// Points the effect along the spawn transform's forward direction.
					PoolManager.FetchChild(fireEffectPrefab, CGlobals.World_Root.transform, spawnTransform.position, Quaternion.LookRotation(spawnTransform.forward));
				}
				else
				{ 
					GameObject g = UnityUtils.InstantiateAsChild(fireEffectPrefab, CGlobals.World_Root);
					g.transform.position = spawnTransform.position;
					g.transform.rotation = Quaternion.LookRotation(spawnTransform.forward);
				}
			}
			else
			{
				Debug.LogError("ProjectileViewSpawner's Fire Effect is defined, but spawn transform is null.");
			}
		}
		
		if (projectilePrefab != null)
		{
			if (spawnTransform != null)
			{
				bool doShow = false;
				Vector3 spawnPos = transform.position;

				if (alwaysShowProjectile)
				{
					doShow = true;
				}
				else if (projectile != null)
				{
					// If the attacker is no longer in the game state, nothing is shown for this
					// shot.
					CGameEntity entity = DCGameManager.Instance.GameState.GetEntity(projectile.attackerId);

					if (entity != null)
					{
						doShow = true;
						spawnPos = entity.Position;
					}
				}

				if (doShow)
				{
					DCProjectileView p;

					// The prefab's isPool flag decides between reusing a pooled instance and
					// creating a fresh one.
					if (projectilePrefab.isPool)
					{
						GameObject g = PoolManager.FetchChild(projectilePrefab.gameObject, CGlobals.World_Root.transform);
						p = g.GetComponent<DCProjectileView>();
					}
					else
					{ 
						p = UnityUtils.InstantiateAsChild<DCProjectileView>(projectilePrefab.gameObject, CGlobals.World_Root);
					}
					
					p.Setup(projectile, spawnTransform != null ? spawnTransform.position : spawnPos);
				}
			}
			else
			{
				Debug.LogError("ProjectileViewSpawner's Projectile Prefab is defined, but spawn transform is null.");
			}
		}

		// Plays on every call, even when neither an effect nor a projectile was spawned.
		MasterAudio.PlaySound(ProjectileSFX);
	}
}
