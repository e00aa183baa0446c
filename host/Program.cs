// The start: does the engine's part for the game's scripts. It registers the first scene (the 2D
// UI root with its camera, one GameObject holding DCGameManager and the developer hotspot, as the
// scene would) and the unload scene, loads the first and runs frames for the game time asked
// (seconds, default 5), with the log on standard output.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public const string FirstScene = "Start";

	/// <summary>
	/// The scene that tears the game down and loads the first scene again.
	/// </summary>
	public const string UnloadScene = "AppUnload";

	/// <summary>
	/// Registers the first scene (the 2D UI root with its camera, the game manager, and the
	/// developer hotspot off the battlefield's corner, where no deployment tap lands) and the unload
	/// scene, and loads the first, as the engine does when the game starts.
	/// </summary>
	public static void LoadFirstScene()
	{
		Engine.RegisterScene(FirstScene, () =>
		{
			GameObject uiRoot = new GameObject("UI 2D Root");
			uiRoot.layer = LayerMask.NameToLayer(DCToggleDisplay.uiLayer);
			Camera uiCamera = new GameObject("UI Camera").AddComponent<Camera>();
			uiCamera.transform.SetParent(uiRoot.transform, false);
			uiCamera.cullingMask = 1 << uiRoot.layer;
			new GameObject("GameManager").AddComponent<DCGameManager>();
			GameObject hotspot = new GameObject("Developer Hotspot");
			hotspot.transform.position = new Vector3(-2f, 0f, -2f);
			hotspot.AddComponent<BoxCollider>();
			hotspot.AddComponent<DCDeveloperHotspot>();
		});
		Engine.RegisterScene(UnloadScene, () => new GameObject("AppUnload").AddComponent<DCAppUnload>().loadSceneName = FirstScene);
		SceneManager.LoadScene(FirstScene);
	}

	static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
		LoadFirstScene();
		while (Time.time < seconds)
		{
			Engine.RunFrame();
		}
		Debug.Log(string.Format(CultureInfo.InvariantCulture, "Ran {0} frames, {1:0.##} s of game time.", Time.frameCount, Time.time));
		return 0;
	}
}
