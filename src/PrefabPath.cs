using System;

/// <summary>
/// A prefab named in the prefab manifest, as a serialized field holds it.
/// </summary>
[Serializable]
public class PrefabPath
{
	public string name;
}
