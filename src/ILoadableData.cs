using System;
using System.Collections.Generic;

/// <summary>
/// One row of a <see cref="DataManager{T}"/> table, filled from the row's JSON dictionary.
/// </summary>
public interface ILoadableData
{
	/// <summary>
	/// The key the row is found by in its table.
	/// </summary>
	string ID { get; }

	/// <summary>
	/// Reads the row's values (and sets ID) from its dictionary.
	/// </summary>
	void Populate(Dictionary<string, object> dict);
}
