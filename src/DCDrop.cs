using FixedMath;
using UnityEngine;

/// <summary>
/// Something that falls in the world at its time (loot, collected resources), given to the
/// simulation's DropManager.
/// </summary>
public abstract class DCDrop
{
	/// <summary>
	/// The drop falls; called once, when its time comes.
	/// </summary>
	public abstract void Drop();
}

/// <summary>
/// An amount of a resource collected in the outpost, falling at a random point of the bounds;
/// the server credits it to the player as it falls.
/// </summary>
public class DCOutpostResourceDrop : DCDrop
{
	public DCOutpostResourceDrop(FixOrientedBounds bounds, string resourceName, int amount)
	{
		Bounds = bounds;
		ResourceName = resourceName;
		Amount = amount;
	}

	public FixOrientedBounds Bounds { get; private set; }

	public string ResourceName { get; private set; }

	public int Amount { get; private set; }

	/// <summary>
	/// Where it fell (set by Drop).
	/// </summary>
	public Vector3 Position { get; private set; }

	public override void Drop()
	{
		Vector3 half = (Vector3)Bounds.Size * 0.5f;
		Position = (Vector3)Bounds.Center + new Vector3(Random.Range(-half.x, half.x), 0f, Random.Range(-half.z, half.z));
		Debug.Log("DCOutpostResourceDrop: " + Amount + " " + ResourceName + " at " + Position);
		Multiplayer.Multiplayer.AddResource(SessionManager.Instance.theSession, ResourceName, Amount, (success, data) =>
		{
			if (success)
			{
				DCGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(TFUtils.TryLoadDict(data, "updated_resources"));
			}
		});
	}
}
