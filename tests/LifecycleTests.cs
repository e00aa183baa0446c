/*
 * Tests app-level events in a started game: unloading the app and starting afresh, a memory
 * warning, local notifications on pause and resume, the expansion file download and a store
 * purchase. The constructor resets engine and server. Watch adds the log handler only when a test
 * calls it, so messages from before that point stay out of the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Billing;
using UnityEngine;
using Xunit;

/// <summary>
/// The app's life on the device: the app unload that starts the game afresh, a memory warning,
/// the local notifications, the expansion file download and the stores' purchases.
/// </summary>
public class LifecycleTests
{
	readonly List<string> log = new List<string>();

	public LifecycleTests()
	{
		Engine.Reset();
		GameServer.Server.Reset();
	}

	void Watch()
	{
		Debug.MessageLogged += (type, text) => log.Add(text);
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.RunFrame();
	}

	[Fact]
	public void AppUnloadTearsEverythingDownAndStartsTheGameAfresh()
	{
		DCGameManager first = TestUtil.StartGame();
		Frames(5);
		// The old roots, the loading manager and the first manager are kept so that, after the
		// unload, the test can check which objects were destroyed and which survived.
		GameObject[] oldRoots = Engine.SceneRoots;
		GameObject facebook = GameObject.Find("UnityFacebookSDKPlugin");
		LoadingManager oldLoading = Singleton<LoadingManager>.Instance;
		Watch();

		UnityEngine.SceneManagement.SceneManager.LoadScene(Program.UnloadScene);
		// Frames run until a new game manager exists with a current game mode. The cap of 300
		// means a restart that never finishes ends in failed asserts instead of a hang.
		for (int i = 0; i < 300 && (DCGameManager.Instance == null || DCGameManager.Instance == first || DCGameManager.Instance.GameModeManager.CurrentGameMode == null); i++) Frames(1);
		Frames(5);

		Assert.Empty(Engine.Exceptions);
		Assert.True(log.IndexOf("Finished App Unload.") < log.FindIndex(line => line.StartsWith("DCGameManager: roots loaded")));
		// Every old root is destroyed except the UnityFacebookSDKPlugin object. A destroyed Unity
		// object compares equal to null.
		Assert.All(oldRoots, root => Assert.True(root == null || root == facebook));
		Assert.True(oldLoading == null);
		DCGameManager second = DCGameManager.Instance;
		Assert.Same(second, UnityEngine.Object.FindObjectOfType<DCGameManager>());
		// Watch started before the unload, so a single post-processing line means the restart did
		// it exactly once.
		Assert.Single(log.FindAll(line => line.StartsWith("Blueprints post-processed")));
		Assert.Contains("DCGameManager: logged in as player_1", log);
		Assert.DoesNotContain(log, line => line.StartsWith("DCUIMultipurposeToast: YOU HAVE BEEN ATTACKED"));
		Assert.Contains(log, line => line.StartsWith("DCTownMode: town built, 7 entities"));
		Assert.NotNull(second.GameState.GetEntity("bldg_townhall_0"));
		Assert.Same(second.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD), second.UIManager.TopScreen());
	}

	/// <summary>A prefab the game does not use, loaded and destroyed: still cached until unused assets unload.</summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static WeakReference UnusedAsset()
	{
		// DestroyImmediate with true is the form Unity requires for assets. NoInlining keeps the
		// prefab local out of the test's own frame, so only the weak reference remains there.
		GameObject prefab = Resources.Load<GameObject>("Prefabs/UI/Chat_Item");
		UnityEngine.Object.DestroyImmediate(prefab, true);
		return new WeakReference(prefab);
	}

	[Fact]
	public void AMemoryWarningUnloadsUnusedAssetsAfterPendingLoadsAndCollectsGarbage()
	{
		TestUtil.StartGame();
		Watch();
		LORNETIAResourceManager resources = LORNETIASingleton<LORNETIAResourceManager>.Instance;
		LORNETIAMemoryManager memory = LORNETIASingleton<LORNETIAMemoryManager>.Instance;
		WeakReference asset = UnusedAsset();
		// With one load counted as in progress, the unload has to wait.
		resources.currentlyLoadingCount = 1;

		GameObject.Find("LORNETIAMemoryManager").SendMessage("applicationDidReceiveMemoryWarning", "low memory");
		Frames(3);
		GC.Collect();
		// While waiting, the manager stays busy and the asset survives even a forced collection.
		Assert.True(memory.busy);
		Assert.True(asset.IsAlive);
		Assert.Contains("UnloadUnusedAssetsCoroutine waiting on load: 1", log);

		// Once the count is zero, the unload runs and then a full garbage collection, after which
		// the asset is gone.
		resources.currentlyLoadingCount = 0;
		int collections = GC.CollectionCount(GC.MaxGeneration);
		Frames(3);
		Assert.False(memory.busy);
		Assert.True(GC.CollectionCount(GC.MaxGeneration) > collections);
		Assert.False(asset.IsAlive);
	}

	[Fact]
	public void NotificationsAreCancelledAtStartAndOnResumeAndScheduledOnPause()
	{
		// An hour before the seed player's next daily reward.
		DateTime now = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(1765000000 - 3600);
		GameServer.Server.Instance.Clock = () => now;
		// This notification is scheduled before the game starts, and starting the game cancels it.
		EtceteraAndroid.scheduleNotification(100, "Left from the last run");
		DCGameManager gm = TestUtil.StartGame();
		Assert.Empty(EtceteraAndroid.Scheduled);

		gm.Player.BuildingUpgradeManager.BeginUpgrade(gm.GameState.GetEntity("bldg_townhall_0"), false);
		Frames(2);
		Engine.ApplicationPause(true);
		// Pausing schedules the town hall's 60 s upgrade and the daily reward due in 3600 s, both
		// given in seconds from now. Resuming cancels them.
		Assert.Equal(new[] { "60: Your Town Hall has finished upgrading!", "3600: Your daily reward is ready!" },
			EtceteraAndroid.Scheduled.Select(n => n.secondsFromNow + ": " + n.message));
		Engine.ApplicationPause(false);
		Assert.Empty(EtceteraAndroid.Scheduled);
	}

	[Fact]
	public void TheStartWaitsForTheExpansionFileWhenTheManifestAsksAndStopsWithoutStorage()
	{
		string manifest = Path.Combine(Application.streamingAssetsPath, KFFCSUtils.ManifestPath);
		string shipped = File.ReadAllText(manifest);
		string storage = GooglePlayDownloader.ExternalStorage;
		// A fresh temporary directory serves as the device's external storage. The finally block
		// restores the manifest and the storage path and deletes the directory.
		string device = Path.Combine(Path.GetTempPath(), "obb-" + Guid.NewGuid().ToString("N"));
		Watch();
		try
		{
			File.WriteAllText(manifest, "{ \"support_obb\": true }");
			GooglePlayDownloader.ExternalStorage = device;
			DCGameManager gm = TestUtil.StartGame();
			Assert.True(File.Exists(GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath())));
			Assert.True(log.IndexOf("GooglePlayDownloader: main expansion file fetched") < log.FindIndex(line => line.StartsWith("DCGameManager: data loaded")));
			Assert.IsType<DCTownMode>(gm.GameModeManager.CurrentGameMode);

			// The constructor reset only once, so the second start resets engine and server
			// itself. With no external storage, the start logs why and enters no game mode.
			Engine.Reset();
			GameServer.Server.Reset();
			GooglePlayDownloader.ExternalStorage = null;
			gm = TestUtil.StartGame();
			Assert.Contains("DCGameManager: no expansion file: External storage is not available!", log);
			Assert.Null(gm.GameModeManager.CurrentGameMode);
		}
		finally
		{
			File.WriteAllText(manifest, shipped);
			GooglePlayDownloader.ExternalStorage = storage;
			if (Directory.Exists(device)) Directory.Delete(device, true);
		}
	}

	[Fact]
	public void TheStoreFromTheStripListsThePlatformsPackagesAndItsUnpaidPurchaseGrantsNothing()
	{
		DCGameManager gm = TestUtil.StartGame();
		Frames(5);
		// Purchases from earlier in the process are cleared, so only this test's purchase is
		// listed.
		BillingService.Purchases.Clear();
		gm.EntityInteractionController.Select(gm.ViewState.FindViewEntity(gm.GameState.GetEntity("bldg_lumbermill_0")));
		Frames(1);
		// The Store button sits under the first entry of the HUD's interact strip for the selected
		// mill and is clicked by an OnClick message.
		gm.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD).transform.Find("InteractStrip").GetChild(0).Find("Store").SendMessage("OnClick");
		Frames(2);
		Transform[] rows = ((DCUIStoreScreen)gm.UIManager.TopScreen()).rows.transform.Cast<Transform>().ToArray();
		Assert.Equal(new[] { "Handful of Gems 0.99", "Pouch of Gems (Sale) 4.99", "Chest of Gems 9.99", "Chest of Gems (Bonus) 9.99" },
			rows.Select(row => row.Find("Name").GetComponent<UILabel>().text + " " + row.Find("Price").GetComponent<UILabel>().text));

		// The third row is the Chest of Gems. Its purchase is recorded with the platform prefix
		// but comes back unpaid, so client and server both keep 100 gems.
		rows[2].Find("Buy").SendMessage("OnClick");
		Frames(2);
		Assert.Equal(new[] { "Google Play: com.standin.game.gems_large" }, BillingService.Purchases);
		Assert.Equal("The purchase was not paid", gm.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").messageLabel.text);
		Assert.Equal(100, gm.Player.ResourceManager.GetResource("HARD_1").GetAmount());
		Assert.Equal(100L, Convert.ToInt64(((Dictionary<string, object>)GameServer.Server.Instance.PlayerData["resources"])["HARD_1"]));
	}
}
