using System.Collections.Generic;

/// <summary>
/// A bundle of resources: amounts by resource type (a cost, a reward, what the player has). A
/// type not in the bundle has amount 0.
/// </summary>
public class ResourceGob
{
	private Dictionary<string, int> amounts = new Dictionary<string, int>();

	public ResourceGob()
	{
	}

	public void AddAmount(string resourceType, int amount)
	{
		amounts[resourceType] = GetAmount(resourceType) + amount;
	}

	/// <summary>
	/// Adds the amounts of a server dictionary (type to amount).
	/// </summary>
	public void LoadFromDict(Dictionary<string, object> dict)
	{
		foreach (string resourceType in dict.Keys)
		{
			AddAmount(resourceType, TFUtils.LoadInt(dict, resourceType));
		}
	}

	public int GetAmount(string resourceType)
	{
		int amount;
		amounts.TryGetValue(resourceType, out amount);
		return amount;
	}

	/// <summary>
	/// False when the bundle has no amount of the type.
	/// </summary>
	public bool TryGetAmount(string resourceType, out int amount)
	{
		return amounts.TryGetValue(resourceType, out amount);
	}

	public List<string> GetResourceTypes()
	{
		return new List<string>(amounts.Keys);
	}

	/// <summary>
	/// What remains of a after b is taken from it, type by type; no amount goes below 0 (a cost
	/// minus what the player has is what is still missing).
	/// </summary>
	public static ResourceGob operator -(ResourceGob a, ResourceGob b)
	{
		ResourceGob result = new ResourceGob();
		foreach (KeyValuePair<string, int> kvp in a.amounts)
		{
			int remaining = kvp.Value - b.GetAmount(kvp.Key);
			result.amounts[kvp.Key] = remaining > 0 ? remaining : 0;
		}
		return result;
	}

	/// <summary>
	/// Each amount divided by divisor, rounded down (half a cost is what a cancel refunds).
	/// </summary>
	public static ResourceGob operator /(ResourceGob a, int divisor)
	{
		ResourceGob result = new ResourceGob();
		foreach (KeyValuePair<string, int> kvp in a.amounts)
		{
			result.amounts[kvp.Key] = kvp.Value / divisor;
		}
		return result;
	}

	public override string ToString()
	{
		List<string> parts = new List<string>();
		foreach (KeyValuePair<string, int> kvp in amounts)
		{
			parts.Add(kvp.Key + ": " + kvp.Value);
		}
		return string.Join(", ", parts.ToArray());
	}
}
