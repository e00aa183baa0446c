/*
 * Spawns the view model of the attack simulation's train car at carIndex, at that car's upgrade
 * level, under this transform.
 */
using UnityEngine;

/// <summary>
/// This handles spawning of a specific train car during a cutscene.
/// </summary>
[AddComponentMenu("Dino City/Cutscene/Objects/Train Proxy")]
public class CutsceneTrainProxy : CutsceneEntityProxy
{
    [SerializeField]
    [Tooltip("The index of the train car this proxy represents.")]
    private int carIndex = 0;

    protected override GameObject InstantiatePrefabInstance(DCGameManager gameManager)
    {
        DCAttackSimulation atkSim = gameManager.Simulation as DCAttackSimulation;
        if (atkSim != null)
        {
            // carIndex must be a valid index into the train buildings. Outside an attack
            // simulation no model is spawned.
            CGameEntity mTrainCar = atkSim.TrainBuildings[carIndex];
            return CViewEntity.InstantiateViewPrefab(mTrainCar.EntityName, mTrainCar.CurrentUpgradeLevel, this.transform);
        }
        else
        {
            return null;
        }
    }
}
