/*
 * Moves each train car's swappable part onto the matching transform in swapTo through its
 * DCSwapParent, and can undo this later. mTrainSwaps is sized in Awake to match swapTo, and it
 * remembers which swaps were made so that Revert and OnDestroy can undo them.
 */
using UnityEngine;

/// <summary>
/// This handles swapping train cars with stain glass transition cars during a cutscene.
/// </summary>
public class CutsceneTrainSwap : MonoBehaviour
{
    public Transform[] swapTo;

    private DCSwapParent[] mTrainSwaps;

    public void Swap()
    {
        var atkSim = DCGameManager.Instance.Simulation as DCCombatSimulation;

        if (atkSim == null)
        {
            Debug.LogWarning("Combat Simulation is unavailable.");
            return;
        }

        var trainBldgs = atkSim.TrainBuildings;

        for (int i = 0; i < swapTo.Length; ++i)
        {
            if (!swapTo[i])
                continue;

            // A swapTo entry past the last train building has no car and is skipped.
            CGameEntity trainBldg = i < trainBldgs.Count ? trainBldgs[i] : null;
            if (trainBldg == null)
                continue;

            CViewEntity trainView = Singleton<CGameManager>.Instance.ViewState.FindViewEntity(trainBldg);
            if (!trainView.RootGameObject)
            {
                Debug.LogWarning("No GameObject for this entity: " + trainBldg.EntityName);
                continue;
            }

            // The search includes inactive children, so a disabled DCSwapParent is still found and
            // swapped.
            mTrainSwaps[i] = trainView.RootGameObject.GetComponentInChildren<DCSwapParent>(true);
            if (mTrainSwaps[i])
            {
                mTrainSwaps[i].SwapTo(swapTo[i]);
            }
        }
    }

    public void Revert()
    {
        if (mTrainSwaps != null)
        {
            for (int i = 0; i < mTrainSwaps.Length; ++i)
            {
                if (mTrainSwaps[i])
                {
                    mTrainSwaps[i].Revert();
                    // Clearing the entry makes a second Revert do nothing until Swap runs again.
                    mTrainSwaps[i] = null;
                }
            }
        }
    }

    void OnDestroy()
    {
        if (mTrainSwaps != null)
        {
            for (int i = 0; i < mTrainSwaps.Length; ++i)
            {
                if (mTrainSwaps[i])
                {
                    // Undoes any swaps still active when this component is destroyed, so cars are
                    // not left attached to the transition transforms.
                    mTrainSwaps[i].Revert();
                }
            }
        }
    }

    void Awake()
    {
        mTrainSwaps = new DCSwapParent[swapTo.Length];
    }
}
