using UnityEngine;

/// <summary>
/// What the town shows around it (DCGameManager.ViewState.Environment in town): the world map.
/// </summary>
public class DCTownEnvironment
{
	public const string WorldMapPath = "Environments/WorldMap";

	public DCTownEnvironment(DCWorldMapEnvironment worldMap)
	{
		worldMapEnvironment = worldMap;
	}

	public DCWorldMapEnvironment worldMapEnvironment;
}

/// <summary>
/// The world map around the town: its nodes, the player's own among them.
/// </summary>
public class DCWorldMapEnvironment : MonoBehaviour
{
	public DCWorldMapHomeNodeController GetTownHallNode()
	{
		return GetComponentInChildren<DCWorldMapHomeNodeController>();
	}

	/// <summary>
	/// The node with the id; null when the map has none.
	/// </summary>
	public DCWorldMapNodeController GetNodeObject(string nodeId)
	{
		return System.Array.Find(GetComponentsInChildren<DCWorldMapNodeController>(), node => node.nodeId == nodeId);
	}
}

/// <summary>
/// A node of the world map (a place battles are fought over).
/// </summary>
public class DCWorldMapNodeController : MonoBehaviour
{
	public string nodeId;
	/// <summary>
	/// Where the camera stands, from the node, when it looks at it.
	/// </summary>
	public Vector3 cameraOffset = new Vector3(0f, 20f, -10f);

	public void MoveCameraToNode()
	{
		DCGameManager.Instance.ActiveCamera.Position = transform.position + cameraOffset;
	}
}

/// <summary>
/// The player's own node: the town hall's.
/// </summary>
public class DCWorldMapHomeNodeController : DCWorldMapNodeController
{
}
