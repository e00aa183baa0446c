using UnityEngine;
using Xunit;

public class UITests
{
	public UITests()
	{
		Engine.Reset();
		CGlobals.Load();
	}

	static T Spawn<T>(string path) where T : Component
	{
		return Object.Instantiate(Resources.Load<GameObject>(path)).GetComponent<T>();
	}

	[Fact]
	public void SplatterMeshFadesFreesRefusesWhenFullAndReleases()
	{
		TestUtil.StartGame();
		Assert.True(CSplatterMeshManager.AllocateSplat(new Vector3(3f, 0f, 4f), 1f, 0f, "splat_02", 1f));
		// A texture name that doesn't exist is refused.
		Assert.False(CSplatterMeshManager.AllocateSplat(Vector3.zero, 1f, 0f, "missing", 1f));
		Engine.RunFrame();

		Transform splats = CGlobals.Persistent_Root.transform.Find("Splats");
		Mesh mesh = splats.GetComponent<MeshFilter>().mesh;
		// Corner 0 lies at the centre minus the size on x: 3 - 1 = 2. Alpha starts at 245, falls
		// to 122 after 15 more frames and to 0 after 16 more, and the freed splat's vertices are
		// zeroed.
		Assert.Equal(245, mesh.colors32[0].a);
		Assert.Equal(new Vector3(2f, 0f, 4f), mesh.vertices[0]);
		Assert.Equal(new Vector2(1f, 0f), mesh.uv[0]);

		for (int i = 0; i < 15; i++) Engine.RunFrame();
		Assert.Equal(122, splats.GetComponent<MeshFilter>().mesh.colors32[0].a);
		for (int i = 0; i < 16; i++) Engine.RunFrame();
		Assert.Equal(0, splats.GetComponent<MeshFilter>().mesh.colors32[0].a);
		Assert.Equal(Vector3.zero, splats.GetComponent<MeshFilter>().mesh.vertices[0]);

		// 600 splats of 10 s each fill every slot, so the next one is refused.
		for (int i = 0; i < 600; i++) CSplatterMeshManager.AllocateSplat(Vector3.zero, 1f, 0f, "splat_01", 10f);
		CSplatterMeshManager.Update();
		Assert.False(CSplatterMeshManager.AllocateSplat(Vector3.zero, 1f, 0f, "splat_01", 10f));

		// Uninit removes the "Splats" object after a frame.
		CSplatterMeshManager.Uninit();
		Engine.RunFrame();
		Assert.False(CSplatterMeshManager.Initialized);
		Assert.Null(CGlobals.Persistent_Root.transform.Find("Splats"));
	}

	[Fact]
	public void ColorOverrideTintsEveryChildWidgetOnceAndReverts()
	{
		GameObject root = new GameObject("Panel");
		UILabel label = new GameObject("Label").AddComponent<UILabel>();
		label.transform.SetParent(root.transform);
		UISprite sprite = new GameObject("Sprite").AddComponent<UISprite>();
		sprite.transform.SetParent(label.transform);
		sprite.gameObject.SetActive(false);
		label.color = new Color(1f, 0.5f, 1f, 1f);
		DCUIColorOverride tint = root.AddComponent<DCUIColorOverride>();
		tint.mode = DCUIColorOverride.Mode.Multiply;
		tint.color = new Color(0.5f, 0.5f, 0.5f, 1f);

		tint.Apply();
		// Applying twice tints only once: (1, 0.5, 1) times 0.5 gives (0.5, 0.25, 0.5). The
		// inactive sprite is tinted too, and Revert restores both.
		tint.Apply();
		Assert.Equal(new Color(0.5f, 0.25f, 0.5f, 1f), label.color);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), sprite.color);

		tint.Revert();
		Assert.Equal(new Color(1f, 0.5f, 1f, 1f), label.color);
		Assert.Equal(Color.white, sprite.color);

		tint.mode = DCUIColorOverride.Mode.Replace;
		tint.color = Color.red;
		tint.Apply();
		Assert.Equal(Color.red, label.color);
		Assert.Equal(Color.red, sprite.color);
	}

	[Fact]
	public void ListItemsShowWhatTheirCallerGives()
	{
		DCUICombatDigRewardItem reward = Spawn<DCUICombatDigRewardItem>("Prefabs/UI/CombatDig_RewardItem");
		reward.SetupReward(false);
		// Alpha 132 without the shovel, 255 with it.
		Assert.Equal((Color)new Color32(241, 255, 0, 132), reward.rewardName.color);
		Assert.False(reward.shovelIcon.activeSelf);
		reward.SetupReward(true);
		Assert.Equal((Color)new Color32(241, 255, 0, 255), reward.rewardName.color);
		Assert.True(reward.shovelIcon.activeSelf);

		DCUIIngredientRequirement ingredient = Spawn<DCUIIngredientRequirement>("Prefabs/UI/Ingredient_Requirement");
		ingredient.Populate("Amber", 3, 5, "amber");
		Assert.Equal("amber", ingredient.transform.Find("Icon").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal("Amber", ingredient.transform.Find("Name").GetComponent<UILabel>().text);
		// An amount short of what is needed shows in red.
		Assert.Equal("[FF0000]3[-] / 5", ingredient.transform.Find("Amount").GetComponent<UILabel>().text);
		// The overload without a name leaves the Name label empty.
		ingredient.Populate(5, 5, "amber");
		Assert.Equal("", ingredient.transform.Find("Name").GetComponent<UILabel>().text);
		Assert.Equal("5 / 5", ingredient.transform.Find("Amount").GetComponent<UILabel>().text);

		int picked = 0;
		DCUILandscapeSelectItem jungle = Spawn<DCUILandscapeSelectItem>("Prefabs/UI/LandscapeSelect_Item");
		jungle.Init("Jungle", "Vines everywhere", "landscape_jungle", new EventDelegate(() => picked++), false);
		Assert.Equal("Jungle", jungle.transform.Find("Name").GetComponent<UILabel>().text);
		Assert.Equal("Vines everywhere", jungle.transform.Find("Description").GetComponent<UILabel>().text);
		Assert.Equal("landscape_jungle", jungle.transform.Find("Icon").GetComponent<UITexture>().mainTexture.name);
		Assert.False(jungle.transform.Find("SelectedHighlight").gameObject.activeSelf);
		jungle.SendMessage("OnClick");
		Assert.Equal(1, picked);
		DCUILandscapeSelectItem current = Spawn<DCUILandscapeSelectItem>("Prefabs/UI/LandscapeSelect_Item");
		// An item created as selected shows its highlight, and clicking it doesn't call back.
		current.Init("Desert", "Sand", "landscape_jungle", new EventDelegate(() => picked++), true);
		Assert.True(current.transform.Find("SelectedHighlight").gameObject.activeSelf);
		current.SendMessage("OnClick");
		Assert.Equal(1, picked);

		DCUIStatusEffectIcon status = Spawn<DCUIStatusEffectIcon>("Prefabs/UI/StatusEffect_Icon");
		status.Setup("icon_poison", "Poisoned");
		Assert.Equal("icon_poison", status.transform.Find("Icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("Poisoned", status.transform.Find("Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void FallToGroundSlidesDownAlongItsCurve()
	{
		GameObject rock = new GameObject("Rock");
		rock.transform.position = new Vector3(1f, 5f, 2f);
		FallToGround fall = rock.AddComponent<FallToGround>();
		fall.speed = 2.5f;
		fall.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.8f), new Keyframe(1f, 1f));
		GameObject grounded = new GameObject("Grounded");
		grounded.transform.position = new Vector3(0f, -1f, 0f);
		grounded.AddComponent<FallToGround>().speed = 2.5f;

		// Starting at y = 5 with speed 2.5, the rock is near y = 1 after 1 s and on the ground
		// after 2.1 s. An object already below the ground stays put and gets no TweenPosition.
		Engine.RunSeconds(1f);
		Assert.Equal(1f, rock.transform.position.y, 1);
		Engine.RunSeconds(1.1f);
		Assert.Equal(new Vector3(1f, 0f, 2f), rock.transform.position);
		Assert.Equal(-1f, grounded.transform.position.y);
		Assert.Null(grounded.GetComponent<TweenPosition>());
	}
}
