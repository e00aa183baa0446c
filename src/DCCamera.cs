using UnityEngine;

/// <summary>
/// A camera of the game that the player moves. A cutscene may lock the player's control and move
/// the camera's root itself.
/// </summary>
public class DCCamera : CCamera
{
	/// <summary>
	/// While set, the player's input leaves the camera alone.
	/// </summary>
	public bool isControlLocked;

	/// <summary>
	/// The transform that carries the camera's pose.
	/// </summary>
	public Transform CameraRoot
	{
		get { return transform; }
	}
}
