using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game's scenes by name.
/// </summary>
public class LORNETIASceneManager : LORNETIASingleton<LORNETIASceneManager>
{
	/// <summary>
	/// Loads the scene in place of the current one (at the end of the frame when called during one).
	/// </summary>
	public void LoadLevel(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
	}
}
