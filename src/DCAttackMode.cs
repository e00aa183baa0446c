using System.Collections;
using System.Collections.Generic;
using FixedMath;
using UnityEngine;

/// <summary>
/// A battle against the selected opponent's base. Entering it starts the battle on the server
/// (which takes the stake), loads the opponent's battlefield and lets the player deploy the cards
/// of the loadout (the hero cards owned), a tap on the ground deploying the next one there. The
/// battle runs in an attack simulation after the intro cutscene; after its end and the outro the
/// result goes to the server, the resources follow its reply and the game returns to town.
/// </summary>
public class DCAttackMode : CGameMode
{
	public const string EnvironmentPath = "Environments/Outpost";
	public const string CombatTimingPath = "Settings/CombatTiming.json";

	public DCAttackMode(int id) : base(id)
	{
	}

	public DCOpponentData Opponent { get; private set; }

	public DCAttackSimulation Battle { get; private set; }

	public DCUIRageMeter RageMeter { get; private set; }

	private CSimulation townSimulation;

	/// <summary>
	/// Whether entering the mode starts a battle with the server (a replay does not).
	/// </summary>
	protected virtual bool StartsBattle
	{
		get { return true; }
	}

	public override void Enter(Dictionary<string, object> modeData)
	{
		base.Enter(modeData);
		ChangeSubstate(new CGameModeSubstate());
		if (!StartsBattle)
		{
			return;
		}
		Dictionary<string, object> timing = (Dictionary<string, object>)MiniJSON.Json.Deserialize(TFUtils.GetSteamingAssetsFileContent(CombatTimingPath));
		Battle = new DCAttackSimulation(AttackerCombatStage.LoadAllFromDict(TFUtils.LoadDict(timing, "attacker_combat_stages"))[0]);
		townSimulation = DCGameManager.Instance.UseSimulation(Battle);
		Opponent = DCGameManager.Instance.Player.OpponentManager.LastSelectedOpponent;
		Opponent.onStartBattleCompletedDelegate = OnBattleStarted;
		Opponent.StartBattle(false, false, false);
	}

	/// <summary>
	/// Back in town, the town HUD that the scouting hid shows again.
	/// </summary>
	public override void Exit()
	{
		base.Exit();
		DCGameManager.Instance.UIManager.QueuePush(DCUIScreen.TownHUD, DCUIScreen.TownHUD, null);
		if (townSimulation != null)
		{
			DCGameManager.Instance.UseSimulation(townSimulation);
		}
	}

	private void OnBattleStarted(bool success, Dictionary<string, object> data)
	{
		if (!success)
		{
			Debug.LogError("DCAttackMode: the server refused the battle against " + Opponent.PlayerDisplayName);
			DCGameManager.Instance.GameModeManager.ChangeGameMode(DCModeType.Town, null);
			return;
		}
		DCGameState gameState = DCGameManager.Instance.GameState;
		new DCAttackGameStateLoader().Load(gameState, new DCEnvironment(Resources.Load<AttackSceneData>(EnvironmentPath)), Opponent.RetrieveMapLayout());
		Battle.EnemyHQ = gameState.GetEntitiesNamed(gameState.GateEntityName).Find(gate => !gate.Destroyed);
		Battle.TrainBuildings.AddRange(gameState.FriendlyTrain);
		foreach (DCHeroCardIdentity hero in DCGameManager.Instance.Player.Inventory.GetIds<DCHeroCardIdentity>())
		{
			Battle.attackerDeploymentMgr.GetDeployables().Add(new DCDeployable { identity = hero });
		}
		Battle.ProjectileManager.onProjectileCreated += SpawnProjectileView;
		DCBattleCutscenes.PlayIntro(() =>
		{
			Battle.Running = true;
			RageMeter = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("UI_RageMeter"), CGlobals.UI_Root).GetComponent<DCUIRageMeter>();
			RageMeter.HandleSoftMaxEnergyChanged(Battle.Energy, Battle.Stage.energyMax);
			DCGameManager.Instance.StartCoroutine(WaitForTheEnd());
		});
		Debug.Log("DCAttackMode: attacking " + Opponent.PlayerDisplayName + " with " + Battle.attackerDeploymentMgr.GetDeployables().Count + " deployables");
	}

	/// <summary>
	/// A tap on the ground deploys the next deployable there.
	/// </summary>
	public void HandleGroundTap(FixVector3 point)
	{
		List<DCDeployable> deployables = Battle.attackerDeploymentMgr.GetDeployables();
		if (deployables.Count > 0)
		{
			Battle.Deploy(deployables[0], point);
		}
	}

	/// <summary>
	/// The attacker's view fires the projectile's view from its spawner (unless the spawner is
	/// fired by hand).
	/// </summary>
	private void SpawnProjectileView(DCProjectile projectile)
	{
		CViewEntity view = DCGameManager.Instance.ViewState.FindViewEntity(DCGameManager.Instance.GameState.GetEntity(projectile.attackerId));
		DCProjectileViewSpawner spawner = view != null ? view.RootGameObject.GetComponentInChildren<DCProjectileViewSpawner>() : null;
		if (spawner != null && !spawner.ignoreFireSpawn)
		{
			spawner.Spawn(projectile);
		}
	}

	/// <summary>
	/// The rage meter follows the energy and its regeneration until the battle's end.
	/// </summary>
	private IEnumerator WaitForTheEnd()
	{
		int shown = Battle.Energy;
		while (Battle.Running)
		{
			if (Battle.Energy != shown)
			{
				shown = Battle.Energy;
				RageMeter.HandleEnergyChanged(shown, Battle.Stage.energyMax, false);
			}
			RageMeter.RegenProgress = (float)Battle.EnergyRegenProgress;
			yield return null;
		}
		Object.Destroy(RageMeter.gameObject);
		Debug.Log("DCAttackMode: the battle against " + Opponent.PlayerDisplayName + " ended: " + Battle.Result);
		DCBattleCutscenes.PlayOutro(ReportTheEnd);
	}

	private void ReportTheEnd()
	{
		Opponent.onEndBattleCompletedDelegate = (success, data) =>
		{
			if (success)
			{
				DCGameManager.Instance.Player.ResourceManager.UpdateResourcesFromDict(TFUtils.TryLoadDict(data, "updated_resources"));
			}
			DCGameManager.Instance.GameModeManager.ChangeGameMode(DCModeType.Town, null);
		};
		Opponent.EndBattle(new Dictionary<string, object> { { "victory", Battle.Result == DCCombatResult.Victory } });
	}

	/// <summary>
	/// Ends the battle with the result at the next frame (a developer's shortcut).
	/// </summary>
	public IEnumerator ForceCombatResult(DCCombatResult result)
	{
		yield return null;
		Battle.End(result);
	}
}

/// <summary>
/// Loads an attack: the opponent's layout on the battlefield as the enemy, its gate at the
/// battlefield's gate, and the attacker's train.
/// </summary>
public class DCAttackGameStateLoader : DCGameStateLoader
{
	protected override void Internal_Load(DCGameState gameState, DCEnvironment environment, Dictionary<string, object> mapLayout)
	{
		AttackSceneData data = (AttackSceneData)environment.Data;
		RemoveInferredEntities(mapLayout);
		LoadGrid(gameState, data.grid);
		LoadBlockers(gameState, data.blockers);
		LoadMapLayout(gameState, mapLayout, true);
		gameState.SetupFriendlyTrain(DCGameManager.Instance.Player.LoadoutManager.ActiveLoadout, true);
		InitGate(gameState, data.gate);
		AddEnhancers(gameState, data.enhancers, false);
	}
}
