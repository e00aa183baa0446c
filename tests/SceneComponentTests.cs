/*
 * Tests single scene components in isolation on bare GameObjects, using the Engine's frame loop to
 * advance time. The constructor resets the engine and loads CGlobals, whose World_Root the armor
 * test expects to receive the destroy effect. Each test builds its objects by hand, sets fields or
 * private fields directly, calls the component's method or runs frames, and then checks the
 * resulting transforms, meshes, colours or events.
 */
using UnityEngine;
using Xunit;

public class SceneComponentTests
{
	public SceneComponentTests()
	{
		Engine.Reset();
		// Loads the global roots; the armor view's destroy effect is later found as the first
		// child of World_Root.
		CGlobals.Load();
	}

	[Fact]
	public void DestroyersDestroyAfterTheirDelay()
	{
		GameObject triggered = new GameObject("Triggered");
		DestroyTrigger trigger = triggered.AddComponent<DestroyTrigger>();
		trigger.destroyDelay = 0.1f;
		// Triggers the component through the static TryTrigger on its GameObject, which sets off
		// the 0.1 s destroy delay.
		DestroyTrigger.TryTrigger(triggered);
		GameObject timed = new GameObject("Timed");
		// The object is made inactive before the component is added, so secondsDelay can be set
		// before Unity runs Awake; activating it afterwards runs Awake with the 0.5 s delay.
		timed.SetActive(false);
		timed.AddComponent<DestroyOnAwake>().secondsDelay = 0.5f;
		timed.SetActive(true);
		// Three frames pass the trigger's 0.1 s delay but not the 0.5 s delay.
		Engine.RunFrames(3);
		// Unity's overloaded == reports a destroyed object as null, which is why these checks
		// compare with == and do not use Assert.Null.
		Assert.True(triggered == null);
		Assert.False(timed == null);
		// The half second run here, added to the frames already run, is past the 0.5 s delay.
		Engine.RunSeconds(0.5f);
		Assert.True(timed == null);
	}

	[Fact]
	public void RotateObjectTurnsItsTargetEachFrame()
	{
		GameObject go = new GameObject("Spinner");
		RotateObject rotate = go.AddComponent<RotateObject>();
		rotate.Target = go.transform;
		rotate.RotationAmount = new Vector3(0f, 10f, 0f);
		Engine.RunFrames(3);
		// 10 degrees per frame over three frames gives 30 degrees about y, checked to 3 decimals.
		Assert.Equal(30f, go.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void CombineMeshesMergesChildMeshesPerMaterial()
	{
		GameObject root = new GameObject("Rocks");
		// The material's name goes into the combined object's name that is looked up below.
		Material stone = new Material(Shader.Find("Standard")) { name = "Stone" };
		Mesh triangle = new Mesh();
		// One three-vertex triangle, shared by both children.
		triangle.vertices = new[] { Vector3.zero, Vector3.up, Vector3.right * 0.5f };
		triangle.triangles = new[] { 0, 1, 2 };
		for (int i = 0; i < 2; i++)
		{
			GameObject rock = GameObject.CreatePrimitive(PrimitiveType.Cube);
			rock.transform.SetParent(root.transform);
			// The two children sit at x = 0 and x = 10.
			rock.transform.localPosition = new Vector3(i * 10f, 0f, 0f);
			rock.GetComponent<MeshFilter>().sharedMesh = triangle;
			rock.GetComponent<MeshRenderer>().sharedMaterials = new[] { stone };
		}
		root.AddComponent<CombineMeshes>().Combine();
		Engine.RunFrame();
		// The name is built from the material name and the root's name.
		GameObject combined = GameObject.Find("[CombinedMesh][Stone]Rocks");
		Assert.NotNull(combined);
		Mesh mesh = combined.GetComponent<MeshFilter>().sharedMesh;
		// Two copies of the 3-vertex triangle give 6 vertices.
		Assert.Equal(6, mesh.vertices.Length);
		// The second child at x = 10, plus the triangle's vertex at x = 0.5, gives a maximum x of
		// 10.5.
		Assert.Equal(10.5f, mesh.bounds.max.x, 3);
		// Combining destroys the original root object.
		Assert.True(root == null);
	}

	[Fact]
	public void GridDisplayBuildsOutlineForSetCells()
	{
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Quad);
		DCGridDisplay grid = go.AddComponent<DCGridDisplay>();
		grid.meshFilter = go.GetComponent<MeshFilter>();
		grid.color = Color.red;
		// A 2 x 2 grid with three cells set, placed at the origin, with both sizes set to 4.
		grid.Init(new bool[,] { { true, false }, { true, true } }, Vector3.zero, 4f, 4f);
		Mesh mesh = grid.meshFilter.sharedMesh;
		Assert.NotEmpty(mesh.vertices);
		// The triangle index count must be a multiple of 3.
		Assert.Equal(0, mesh.triangles.Length % 3);
		Assert.Equal(4f, mesh.bounds.max.x, 3);
		Assert.Equal(Color.red, grid.material.color);
		// One row of two cells: the padding widens the first and last cell alone, and the row,
		// first and last at once, takes both paddings.
		grid.StartCellPadding = new Vector2(1f, 0f);
		grid.EndCellPadding = new Vector2(1f, 1f);
		// The mesh was captured before this call and is read afterwards, so Init must rewrite the
		// same Mesh instance and not assign a new one.
		grid.Init(new bool[,] { { true }, { true } }, Vector3.zero, 4f, 4f);
		Assert.Equal(new Vector3(5f, 0f, 5f), mesh.bounds.max);
	}

	[Fact]
	public void CurveAlignLaysChildrenAlongTheCurve()
	{
		GameObject go = new GameObject("Hand");
		DCCurveAlign align = go.AddComponent<DCCurveAlign>();
		// The curve's width and height, used when Reposition places the children.
		align.baseWidth = 8f;
		align.baseHeight = 2f;
		for (int i = 0; i < 2; i++)
		{
			new GameObject("Card" + i).transform.SetParent(go.transform);
		}
		// With two children, the left one mirrors the right one in x and sits above zero in y.
		align.Reposition();
		Vector3 left = go.transform.GetChild(0).localPosition;
		Vector3 right = go.transform.GetChild(1).localPosition;
		Assert.Equal(-right.x, left.x, 3);
		Assert.True(left.x < 0f && left.y > 0f);
	}

	[Fact]
	public void ArmorViewAttachesRemapsAndDestroysArmor()
	{
		GameObject body = new GameObject("Dino");
		Animator animator = body.AddComponent<Animator>();
		SkinnedMeshRenderer skin = body.AddComponent<SkinnedMeshRenderer>();
		Transform bone = new GameObject("Spine").transform;
		bone.SetParent(body.transform);
		// The body's single bone is named "Spine".
		skin.bones = new[] { bone };

		GameObject armor = new GameObject("Armor");
		armor.AddComponent<Animator>();
		SkinnedMeshRenderer armorSkin = armor.AddComponent<SkinnedMeshRenderer>();
		Transform armorBone = new GameObject("Spine").transform;
		armorBone.SetParent(armor.transform);
		armorSkin.bones = new[] { armorBone };
		// This removes the armor prefab's transform hierarchy, so the check on
		// hasTransformHierarchy below shows that the worn copy gets one back.
		AnimatorUtility.OptimizeTransformHierarchy(armor, null);
		GameObject effect = new GameObject("Puff");

		DCArmorView view = body.AddComponent<DCArmorView>();
		view.mainAnimator = animator;
		view.mainSkin = skin;
		view.armorPrefab = armor;
		view.destroyEffect = effect;
		// Setting State to Equipped instantiates the prefab under the body as "Armor(Clone)".
		view.State = DCArmorView.ArmorState.Equipped;
		SkinnedMeshRenderer worn = body.transform.Find("Armor(Clone)").GetComponent<SkinnedMeshRenderer>();
		// The worn armor's first bone is the body's own Spine and not the copy of the prefab's.
		Assert.Same(bone, worn.bones[0]);
		Assert.True(worn.GetComponent<Animator>().hasTransformHierarchy);

		// Setting the state to Destroyed removes the armor after a frame and spawns the effect as
		// the first child of World_Root.
		view.State = DCArmorView.ArmorState.Destroyed;
		Engine.RunFrame();
		Assert.Null(body.transform.Find("Armor(Clone)"));
		Assert.Equal("Puff(Clone)", CGlobals.World_Root.transform.GetChild(0).name);
	}

	[Fact]
	public void DamageStateEffectRaisesItsEvents()
	{
		GameObject go = new GameObject("Smoke");
		// The object starts inactive so the test can check that Activate turns it on.
		go.SetActive(false);
		DCDamageStateEffect effect = go.AddComponent<DCDamageStateEffect>();
		int activated = 0;
		// The event is created here; the listener counts how many times it is invoked.
		effect.onActivate = new UnityEngine.Events.UnityEvent();
		effect.onActivate.AddListener(() => activated++);
		effect.Activate();
		Assert.True(go.activeSelf);
		Assert.Equal(1, activated);
	}

	[Fact]
	public void EnhancerArrowPointsAndSwitchesColour()
	{
		GameObject go = new GameObject("Arrow");
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		DCEnhancerArrow arrow = go.AddComponent<DCEnhancerArrow>();
		// TestUtil.Set writes the component's private fields.
		TestUtil.Set(arrow, "arrowSprite", sprite);
		TestUtil.Set(arrow, "onColor", Color.green);
		TestUtil.Set(arrow, "offColor", Color.gray);
		// Pointing at (3, 0, 0) from the origin turns the transform's forward direction to +x.
		arrow.Point(new Vector3(3f, 0f, 0f));
		Assert.Equal(1f, go.transform.forward.x, 3);
		// On and Off set the sprite to the onColor and offColor fields.
		arrow.On();
		Assert.Equal(Color.green, sprite.color);
		arrow.Off();
		Assert.Equal(Color.gray, sprite.color);
	}

	[Fact]
	public void CutsceneSpawnSpawnsItsPrefabAtTheOffset()
	{
		GameObject prefab = new GameObject("Egg");
		// The prefab is scaled by 3, but the spawned child's local scale is checked as one.
		prefab.transform.localScale = new Vector3(3f, 3f, 3f);
		GameObject owner = new GameObject("Nest");
		CutsceneSpawn spawn = owner.AddComponent<CutsceneSpawn>();
		spawn.prefab = prefab;
		spawn.spawnOfs = new Vector3(0f, 2f, 0f);
		spawn.Spawn();
		// The spawned object becomes the owner's first child, placed at spawnOfs.
		Transform egg = owner.transform.GetChild(0);
		Assert.Equal(new Vector3(0f, 2f, 0f), egg.localPosition);
		Assert.Equal(Vector3.one, egg.localScale);
	}

	[Fact]
	public void AnimationEventProxyForwardsItsTrigger()
	{
		AnimationEventProxyInt proxy = new GameObject("Proxy").AddComponent<AnimationEventProxyInt>();
		int got = 0;
		proxy.callback += v => got = v;
		// Trigger forwards its int argument to every handler on callback.
		proxy.Trigger(7);
		Assert.Equal(7, got);
	}
}
