using UnityEngine;

/// <summary>
/// This is used to spawn a gate model in a cutscene.
/// </summary>
[AddComponentMenu("Dino City/Cutscene/Objects/Gate Proxy")]
public class CutsceneGateProxy : CutsceneEntityProxy
{
    /// <summary>
    /// Spawns the enemy HQ model at its current upgrade level; outside an attack simulation nothing
    /// is spawned.
    /// </summary>
    protected override GameObject InstantiatePrefabInstance(DCGameManager gameManager)
    {
        DCAttackSimulation atkSim = gameManager.Simulation as DCAttackSimulation;
        if (atkSim != null)
        {
            CGameEntity mHQ = atkSim.EnemyHQ;
            return CViewEntity.InstantiateViewPrefab(mHQ.EntityName, mHQ.CurrentUpgradeLevel, this.transform);
        }
        return null;
    }
}
