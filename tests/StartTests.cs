/*
 * Tests that loading the first scene and running frames creates the game manager and the global
 * roots, and tests that LORNETIASingleton creates one instance lazily and clears it once that
 * instance is destroyed.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	public StartTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void GameStartsWithItsRootsAndRunsFrames()
	{
		Program.LoadFirstScene();
		for (int i = 0; i < 30; i++)
		{
			Engine.RunFrame();
		}
		Assert.NotNull(DCGameManager.Instance);
		// The same object is reached through the derived accessor, the base accessor and
		// Singleton<CGameManager>.
		Assert.Same(DCGameManager.Instance, CGameManager.Instance);
		Assert.Same(DCGameManager.Instance, Singleton<CGameManager>.Instance);
		Assert.NotNull(GameObject.Find("Persistent Root"));
		// World_Root is parented under Persistent_Root.
		Assert.Same(CGlobals.Persistent_Root.transform, CGlobals.World_Root.transform.parent);
		Assert.NotNull(CGlobals.Persistent_Root.GetComponent<PersistentObject>());
		Assert.Equal(1f, Time.time, 3);
	}

	[Fact]
	public void SingletonIsCreatedOnceUnderTheSharedParentAndClearsWhenDestroyed()
	{
		// The first read of Instance creates the probe under a parent named
		// LORNETIASingletonParent.
		LORNETIASingletonProbe created = LORNETIASingleton<LORNETIASingletonProbe>.Instance;
		Assert.NotNull(created);
		Assert.Same(created, LORNETIASingleton<LORNETIASingletonProbe>.Instance);
		Assert.True(LORNETIASingleton<LORNETIASingletonProbe>.HasInstance);
		Assert.Equal("LORNETIASingletonParent", created.transform.parent.name);
		Assert.Same(created, LORNETIASingleton<LORNETIASingletonProbe>.FindInstance());
		// Unity defers Destroy until the end of the frame, so a frame is run before HasInstance is
		// checked.
		Object.Destroy(created.gameObject);
		Engine.RunFrame();
		Assert.False(LORNETIASingleton<LORNETIASingletonProbe>.HasInstance);
	}
}

/// <summary>
/// Gives LORNETIASingleton a concrete type argument for the test.
/// </summary>
public class LORNETIASingletonProbe : LORNETIASingleton<LORNETIASingletonProbe> { }
