using UnityEngine;

/// <summary>
/// A short-lived effect: once spawned (from the pool, or instantiated) it plays its particles and
/// after lifetime seconds goes back to its pool, or is destroyed when it came from none.
/// </summary>
public class DCAutoRelease : MonoBehaviour, IPoolSpawn
{
	public float lifetime = 1f;

	private bool counting;

	private void Start()
	{
		// An instance not handed out by the pool starts here.
		if (!counting)
		{
			Begin();
		}
	}

	void IPoolSpawn.OnSpawn()
	{
		Begin();
	}

	void IPoolSpawn.OnDespawn()
	{
		counting = false;
		CancelInvoke("Release");
	}

	private void Begin()
	{
		counting = true;
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
		{
			particles.Play();
		}
		CancelInvoke("Release");
		Invoke("Release", lifetime);
	}

	private void Release()
	{
		counting = false;
		PoolManager.Release(gameObject);
	}
}
