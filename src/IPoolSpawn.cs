/// <summary>
/// A component of a pooled object told when PoolManager hands the object out (OnSpawn, once it is
/// placed and active) and takes it back (OnDespawn, while still active).
/// </summary>
public interface IPoolSpawn
{
	void OnSpawn();

	void OnDespawn();
}
