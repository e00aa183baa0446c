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
		GameObject[] oldRoots = Engine.SceneRoots;
		GameObject facebook = GameObject.Find("UnityFacebookSDKPlugin");
		LoadingManager oldLoading = Singleton<LoadingManager>.Instance;
		Watch();

		DCAppUnload unload = new GameObject("AppUnload").AddComponent<DCAppUnload>();
		unload.loadSceneName = Program.FirstScene;
		for (int i = 0; i < 300 && (DCGameManager.Instance == null || DCGameManager.Instance == first || DCGameManager.Instance.GameModeManager.CurrentGameMode == null); i++) Frames(1);
		Frames(5);

		Assert.Empty(Engine.Exceptions);
		Assert.True(log.IndexOf("Finished App Unload.") < log.FindIndex(line => line.StartsWith("DCGameManager: roots loaded")));
		Assert.All(oldRoots, root => Assert.True(root == null || root == facebook));
		Assert.True(oldLoading == null);
		DCGameManager second = DCGameManager.Instance;
		Assert.Same(second, UnityEngine.Object.FindObjectOfType<DCGameManager>());
		Assert.Single(log.FindAll(line => line.StartsWith("Blueprints post-processed")));
		Assert.Contains("DCGameManager: logged in as player_1", log);
		Assert.Contains(log, line => line.StartsWith("DCTownMode: town built, 7 entities"));
		Assert.NotNull(second.GameState.GetEntity("bldg_townhall_0"));
		Assert.Same(second.UIManager.GetScreen<DCUITownHUD>(DCUIScreen.TownHUD), second.UIManager.TopScreen());
	}

	/// <summary>A prefab the game does not use, loaded and destroyed: still cached until unused assets unload.</summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static WeakReference UnusedAsset()
	{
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
		resources.currentlyLoadingCount = 1;

		GameObject.Find("LORNETIAMemoryManager").SendMessage("applicationDidReceiveMemoryWarning", "low memory");
		Frames(3);
		GC.Collect();
		Assert.True(memory.busy);
		Assert.True(asset.IsAlive);
		Assert.Contains("UnloadUnusedAssetsCoroutine waiting on load: 1", log);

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
		EtceteraAndroid.scheduleNotification(100, "Left from the last run");
		DCGameManager gm = TestUtil.StartGame();
		Assert.Empty(EtceteraAndroid.Scheduled);

		gm.Player.BuildingUpgradeManager.BeginUpgrade(gm.GameState.GetEntity("bldg_townhall_0"), false);
		Frames(2);
		Engine.ApplicationPause(true);
		Assert.Equal(new[] { "60: Your Town Hall has finished upgrading!", "3600: Your daily reward is ready!" },
			EtceteraAndroid.Scheduled.Select(n => n.secondsFromNow + ": " + n.message));
		Engine.ApplicationPause(false);
		Assert.Empty(EtceteraAndroid.Scheduled);
	}

	[Fact]
	public void OBBDownloadFetchesTheMainFileWhenTheManifestAsksAndReportsMissingStorage()
	{
		string manifest = Path.Combine(Application.streamingAssetsPath, KFFCSUtils.ManifestPath);
		string shipped = File.ReadAllText(manifest);
		string storage = GooglePlayDownloader.ExternalStorage;
		string device = Path.Combine(Path.GetTempPath(), "obb-" + Guid.NewGuid().ToString("N"));
		List<string> results = new List<string>();
		Action<bool, string> done = (success, error) => results.Add(success + " " + error);
		try
		{
			new GameObject("OBB").AddComponent<KFFOBBDownloader>().DownloadOBB(done);
			Assert.Equal(new[] { "True " }, results);

			File.WriteAllText(manifest, "{ \"support_obb\": true }");
			GooglePlayDownloader.ExternalStorage = device;
			KFFOBBDownloader downloader = new GameObject("OBB").AddComponent<KFFOBBDownloader>();
			downloader.DownloadOBB(done);
			Assert.Single(results);
			Frames(20);
			Assert.Equal(new[] { "True ", "True " }, results);
			Assert.True(File.Exists(GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath())));
			Assert.True(downloader == null);

			GooglePlayDownloader.ExternalStorage = null;
			new GameObject("OBB").AddComponent<KFFOBBDownloader>().DownloadOBB(done);
			Assert.Equal("False External storage is not available!", results[2]);
		}
		finally
		{
			File.WriteAllText(manifest, shipped);
			GooglePlayDownloader.ExternalStorage = storage;
			if (Directory.Exists(device)) Directory.Delete(device, true);
		}
	}

	[Fact]
	public void EachStoreListsTheProductsAndItsUnpaidPurchaseGrantsNothing()
	{
		DCGameManager gm = TestUtil.StartGame();
		BillingService.Purchases.Clear();
		string[] products = { "gems_small", "gems_medium", "gems_large", "gems_medium_sale", "gems_large_bonus", "gems_weekend", "starter_pack" };
		List<bool> paid = new List<bool>();
		foreach (Type platform in new[] { typeof(DinoIAPManagerAndroidAmazon), typeof(DinoIAPManagerAndroidGoogle), typeof(DinoIAPManagerIOS) })
		{
			KFFIAPManager store = (KFFIAPManager)new GameObject("Store").AddComponent(platform);
			Frames(2);
			Assert.Equal(products.Select(id => "com.standin.game." + id), store.Products.Select(data => data.ProductID));
			store.Purchase("com.standin.game.gems_large", paid.Add);
		}
		Frames(5);

		Assert.Equal(new[] { false, false, false }, paid);
		Assert.Equal(new[] { "Amazon Appstore: com.standin.game.gems_large", "Google Play: com.standin.game.gems_large", "App Store: com.standin.game.gems_large" }, BillingService.Purchases);
		Assert.Equal(100, gm.Player.ResourceManager.GetResource("HARD_1").GetAmount());
		Assert.Equal(100L, Convert.ToInt64(((Dictionary<string, object>)GameServer.Server.Instance.PlayerData["resources"])["HARD_1"]));
	}
}
