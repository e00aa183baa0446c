using UnityEngine;

/// <summary>
/// This allows us to snap certain cutscene objects to the various train cars during the sim without dealing with reparenting objects
/// and using GameManager or CutsceneManager instance references in the transition pane.
/// </summary>
public class CutsceneSnapToTrain : MonoBehaviour
{
    //Disabling Default Field Warnings
    #pragma warning disable 0649

    public Vector3 offset;
    /// <summary>
    /// When true only position is snapped and the object keeps its own rotation.
    /// </summary>
    public bool ignoreRotation = true;

    #pragma warning restore 0649


    /// <summary>
    /// Snaps the transform this component is attached to to the train car at the specified index.
    /// </summary>
    /// <param name="trainIndex"> The index of the train car to snap to. </param>
    public void Snap(int trainIndex)
    {
        Snap(transform, trainIndex);
    }

    /// <summary>
    /// Snaps the specified transform to the train car at the specified index.
    /// </summary>
    /// <param name="t"> The transform to snap to train. </param>
    /// <param name="trainIndex"> The index of the train car to snap to. </param>
    public void Snap(Transform t, int trainIndex)
    {
        DCCombatSimulation cbtSim = DCGameManager.Instance.Simulation as DCCombatSimulation;
        if (cbtSim == null)
        {
            Debug.LogWarning("Combat Simulation is unavailable.");
            return;
        }

        if (trainIndex < 0 || trainIndex >= cbtSim.TrainBuildings.Count)
        {
            Debug.LogWarning("Train index out of range: " + trainIndex);
            return;
        }

        // The offset is added in world space, so it does not turn with the train car.
        t.position = cbtSim.TrainBuildings[trainIndex].Position + offset;
        if (!ignoreRotation)
        {
            t.rotation = cbtSim.TrainBuildings[trainIndex].Rotation;
        }
    }

    /// <summary>
    /// Snaps the transform to the first train car in the list
    /// </summary>
    /// <param name="t"> The transform to snap to train. </param>
    public void SnapToTrain0(Transform t)
    {
        Snap(t, 0);
    }
}
