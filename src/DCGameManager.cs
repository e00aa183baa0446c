using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The game's start: the first scene holds the GameObject with this component. It loads the
/// roots and then drives the game each frame.
/// </summary>
public class DCGameManager : CGameManager
{
	/// <summary>
	/// The prefab manifest (prefab name to Resources path), under StreamingAssets.
	/// </summary>
	public const string PrefabManifestPath = "Prefabs/prefab_manifest.json";

	/// <summary>
	/// The game manager if one exists (null before the first scene is loaded); the same object as
	/// <see cref="CGameManager.Instance"/> and Singleton&lt;CGameManager&gt;.Instance.
	/// </summary>
	public static new DCGameManager Instance
	{
		get { return CGameManager.Instance as DCGameManager; }
	}

	/// <summary>
	/// The game's state: the entities and the battlefield the loaders set up.
	/// </summary>
	public new DCGameState GameState
	{
		get { return (DCGameState)base.GameState; }
	}

	/// <summary>
	/// The other data tables (store, daily rewards, player levels...).
	/// </summary>
	public MiscDataManager MiscDataManager { get; private set; }

	/// <summary>
	/// The player playing.
	/// </summary>
	public new DCPlayer Player
	{
		get { return (DCPlayer)base.Player; }
	}

	/// <summary>
	/// The camera the player looks at the world through.
	/// </summary>
	public new DCCamera ActiveCamera
	{
		get { return (DCCamera)base.ActiveCamera; }
	}

	/// <summary>
	/// The player's quests.
	/// </summary>
	public CQuestManager QuestManager
	{
		get { return Player.QuestManager; }
	}

	/// <summary>
	/// Reports the player's upgrades to the analytics service.
	/// </summary>
	public AnalyticsManager AnalyticsManager { get; private set; }

	/// <summary>
	/// The platform's store: the App Store on an iPhone, else Google Play, or the Amazon Appstore
	/// when the manifest's "amazon_appstore" is set.
	/// </summary>
	public KFFIAPManager IAPManager { get; private set; }

	/// <summary>
	/// The pathfinding graphs over the building grid.
	/// </summary>
	public CPathfinding Pathfinding { get; private set; }

	/// <summary>
	/// The simulation runs from now on (a battle's, or the town's again); the one before is given
	/// back.
	/// </summary>
	public CSimulation UseSimulation(CSimulation simulation)
	{
		CSimulation before = Simulation;
		Simulation = simulation;
		return before;
	}

	/// <summary>
	/// The player's taps on the world.
	/// </summary>
	public EntityInteractionController EntityInteractionController { get; private set; }

	/// <summary>
	/// The camera of the world-space UI; it mirrors the game camera.
	/// </summary>
	public CCamera WorldUICamera { get; private set; }

	/// <summary>
	/// The map editor, or playing a map from it ("Play This Map").
	/// </summary>
	public bool InEditorMode
	{
		get { return GameModeManager.CurrentModeFlags == (1 << (int)DCModeType.Editor); }
	}

	public bool InTownMode
	{
		get { return GameModeManager.CurrentModeFlags == GameModeManager.TOWN; }
	}

	public bool InOutpostMode
	{
		get { return GameModeManager.CurrentModeFlags == GameModeManager.OUTPOST; }
	}

	/// <summary>
	/// A battle: attacking, defending (with its tutorial) or a replay.
	/// </summary>
	public bool InCombatMode
	{
		get { return (GameModeManager.CurrentModeFlags & DCModeFlagsUtil.ConvertToModeFlagMask(DCModeFlags.Combat)) != 0; }
	}

	/// <summary>
	/// Loads the roots and the settings, creates the data managers (each registers with the
	/// LoadingManager), reads the prefab manifest, starts the ground splats and blob shadows
	/// with their atlases, and starts the sign-in, the local notifications, the memory manager and
	/// the platform's store. The data itself loads from Start.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		CGlobals.Load();
		Debug.Log("DCGameManager: roots loaded");

		DCGlobals.Load();
		Debug.Log("DCGameManager: settings loaded from " + DCGlobals.SettingsPath);

		// The count of blueprint tables done loading is static, so it outlives a game that an app
		// unload reloads in the same process; this game's tables count from none.
		DCEntityBlueprintDataManager.iPostProcessCount = 0;
		BlueprintManager = new CBlueprintManager();
		BlueprintManager.AddDataManager(new DCEntityBlueprintDataManager(Path.Combine("Blueprints", "db_EntityBlueprints.json")));
		BlueprintManager.AddDataManager(new DCCardBlueprintDataManager(Path.Combine("Blueprints", "db_CardBlueprints.json")));
		MiscDataManager = new MiscDataManager();
		UpgradeManager = new UpgradeManager(Path.Combine("Blueprints", "db_UpgradeData.json"));
		UIManager = new UIManager();
		AnalyticsManager = new AnalyticsManager();

		CPrefabs.Initialize(new List<string> { PrefabManifestPath });
		Debug.Log("DCGameManager: prefab manifest read from " + PrefabManifestPath);

		CSplatterMeshManager.Init(Resources.Load<GameObject>("Atlases/Splats").GetComponent<UIAtlas>());
		CBlobShadowManager.Init(Resources.Load<GameObject>("Atlases/BlobShadows").GetComponent<UIAtlas>());

		CreateWorld();
		CreateModesAndCameras();

		// The device's services: sign-in, the reminders while the app is in the background, and
		// the memory warnings.
		FB.Init();
		LORNETIASingleton<DCLocalNotificationManager>.GetInstance();
		LORNETIASingleton<LORNETIAMemoryManager>.GetInstance();
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			IAPManager = gameObject.AddComponent<DinoIAPManagerIOS>();
		}
		else if (KFFCSUtils.GetManifestKeyBool("amazon_appstore"))
		{
			IAPManager = gameObject.AddComponent<DinoIAPManagerAndroidAmazon>();
		}
		else
		{
			IAPManager = gameObject.AddComponent<DinoIAPManagerAndroidGoogle>();
		}
	}

	/// <summary>
	/// Registers every decorator class with the factory, then makes the simulation, the game
	/// state and the view state that follows it.
	/// </summary>
	private void CreateWorld()
	{
		CDecoratorFactory.AddDecorators(GetDecoratorTypes());
		Debug.Log("DCGameManager: " + CDecoratorFactory.DecoratorTypes.Count + " decorators registered");
		Simulation = new CSimulation();
		base.GameState = new DCGameState();
		ViewState = new CViewState();
		ViewState.Attach(base.GameState);
	}

	/// <summary>
	/// Every decorator class of the game by the name blueprints give it: "GameD_" or "ViewD_"
	/// and the class name without its DC/C prefix and Decorator suffix (DCHealthDecorator is
	/// GameD_Health, CUpgradeViewDecorator is ViewD_Upgrade).
	/// </summary>
	public static Dictionary<string, Type> GetDecoratorTypes()
	{
		Dictionary<string, Type> decorators = new Dictionary<string, Type>();
		foreach (Type type in typeof(DCGameManager).Assembly.GetTypes())
		{
			if (type.IsAbstract || !typeof(CoreEntity.EntityDecorator).IsAssignableFrom(type))
			{
				continue;
			}
			bool isView = typeof(CViewEntityDecorator).IsAssignableFrom(type);
			string name = type.Name;
			if (name.StartsWith("DC"))
			{
				name = name.Substring(2);
			}
			else if (name.StartsWith("C"))
			{
				name = name.Substring(1);
			}
			foreach (string suffix in new string[] { "ViewDecorator", "GameDecorator", "Decorator" })
			{
				if (name.EndsWith(suffix) && name.Length > suffix.Length)
				{
					name = name.Substring(0, name.Length - suffix.Length);
					break;
				}
			}
			decorators[(isView ? "ViewD_" : "GameD_") + name] = type;
		}
		return decorators;
	}

	/// <summary>
	/// One frame of the world: the next queued screen opens, a tap on the world is handled, the
	/// pending notifications run,
	/// then the simulation ticks, every entity's decorators and the quad tree, the views and the
	/// ground splats.
	/// </summary>
	protected void Update()
	{
		UIManager.ManagedUpdate();
		EntityInteractionController.ManagedUpdate();
		Player.PendingEventLogManager.ManagedUpdate(Simulation.Time);
		Simulation.ManagedUpdate();
		GameState.ManagedUpdate();
		ViewState.ManagedUpdate();
		if (CSplatterMeshManager.Initialized)
		{
			CSplatterMeshManager.Update();
		}
	}

	/// <summary>
	/// The game modes, the player, the pathfinding, the game camera (the world without the UI
	/// layers) and the world UI camera that mirrors it (the world UI layer).
	/// </summary>
	private void CreateModesAndCameras()
	{
		GameModeManager = new GameModeManager();
		base.Player = new DCPlayer();
		Player.PlayerLevelDataManager = MiscDataManager.GetDataManager<PlayerLevelDataManager>();
		// A building that reaches a new level is shown at it.
		Player.BuildingUpgradeManager.onUpgradeCompleted += entity => ViewState.HandleGameEntityUpgradeCompleted(entity);
		EntityInteractionController = new EntityInteractionController();
		Pathfinding = new DCPathfinding();

		DCGameCamera gameCamera = new GameObject("Game Camera").AddComponent<DCGameCamera>();
		gameCamera.transform.SetParent(CGlobals.Persistent_Root.transform, false);
		base.ActiveCamera = gameCamera;
		int uiLayers = (1 << LayerMask.NameToLayer(DCToggleDisplay.uiLayer)) | (1 << LayerMask.NameToLayer(DCToggleDisplay.uiWorldLayer));
		gameCamera.UnityCamera.cullingMask = ~uiLayers;

		CMimeCamera worldUICamera = new GameObject("World UI Camera").AddComponent<CMimeCamera>();
		worldUICamera.transform.SetParent(CGlobals.Persistent_Root.transform, false);
		worldUICamera.SetCameraToTrack(gameCamera);
		worldUICamera.UnityCamera.cullingMask = 1 << LayerMask.NameToLayer(DCToggleDisplay.uiWorldLayer);
		WorldUICamera = worldUICamera;
	}

	/// <summary>
	/// Waits for the expansion file (the start stops when it can't be had), loads every
	/// registered data manager and waits until all have loaded, then logs in and loads the player
	/// from the server's reply.
	/// </summary>
	private IEnumerator Start()
	{
		bool? obbReady = null;
		new GameObject("OBB Downloader").AddComponent<KFFOBBDownloader>().DownloadOBB((success, error) =>
		{
			obbReady = success;
			if (!success)
			{
				Debug.LogError("DCGameManager: no expansion file: " + error);
			}
		});
		while (obbReady == null)
		{
			yield return null;
		}
		if (!obbReady.Value)
		{
			yield break;
		}

		LoadingManager loadingManager = Singleton<LoadingManager>.Instance;
		loadingManager.LoadAll();
		while (!loadingManager.IsLoaded)
		{
			yield return null;
		}

		Debug.Log(string.Format("DCGameManager: data loaded: {0} data managers, {1} blueprints", loadingManager.DataManagers.Count, BlueprintManager.GetBlueprints().Count));

		SessionManager.Instance.Login(OnLoggedIn);
	}

	/// <summary>
	/// Loads the player from the login reply; the town mode then builds the player's town.
	/// </summary>
	private void OnLoggedIn(bool success, Dictionary<string, object> data)
	{
		if (!success)
		{
			Debug.LogError("DCGameManager: login failed: " + TFUtils.DebugDictToString(data));
			return;
		}
		Debug.Log("DCGameManager: logged in as " + TFUtils.LoadString(data, "user_id"));
		Player.LoadFromDict(TFUtils.LoadDict(data, "player"));

		GameModeManager.ChangeGameMode(DCModeType.Town, null);
		UIManager.QueuePush(DCUIScreen.TownHUD, DCUIScreen.TownHUD, null);
	}
}
