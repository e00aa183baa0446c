using UnityEngine;

/// <summary>
/// The camera the player looks at the world through (DCGameManager.ActiveCamera).
/// </summary>
public class DCGameCamera : CCamera
{
}
