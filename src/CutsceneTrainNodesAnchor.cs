/*
 * Keeps the view objects of the combat simulation's train cars pinned to the transforms in nodes,
 * once per frame, while following is on. Follow(true) starts a single coroutine that looks up the
 * train views once. Follow(false) or disabling the component ends it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This saves and anchors a list of child nodes to follow move along a path when the train is moving,
/// when cutting to the logo camera for the outro cutscene.
/// </summary>
public class CutsceneTrainNodesAnchor : MonoBehaviour
{
    public Transform[] nodes;

    private Coroutine mRout;
    private bool mIsFollow;

    public void Follow(bool follow)
    {
        mIsFollow = follow;

        if (mIsFollow)
        {
            if (mRout == null)
            {
                // Only one coroutine runs at a time. Calling Follow(true) again while it runs just
                // keeps the flag set.
                mRout = StartCoroutine(DoFollowNodes());
            }
        }
        else
        {
            // The coroutine is not stopped here. It notices the cleared flag on its next frame,
            // exits and clears mRout itself.
            mIsFollow = false;
        }
    }

    void OnDisable()
    {
        mIsFollow = false;
        if (mRout != null)
        {
            StopCoroutine(mRout);
            mRout = null;
        }
    }

    IEnumerator DoFollowNodes()
    {
        var atkSim = DCGameManager.Instance.Simulation as DCCombatSimulation;

        if (atkSim == null)
        {
            Debug.LogWarning("Combat Simulation is unavailable.");
            yield break;
        }

        int[] nodeIndices = new int[nodes.Length];
        float[] nodeDistSqrs = new float[nodes.Length];
        var trainBldgs = atkSim.TrainBuildings;
        Transform[] trainTrans = GetTrainTrans(trainBldgs);

        // Each train transform i is placed on node i. Slots left empty by GetTrainTrans are
        // skipped.
        while (mIsFollow)
        {
            Vector3 firstTrainOrigin = nodes[0].position;
            for (int i = 1; i < nodes.Length; ++i)
            {
                nodeIndices[i] = i;
                nodeDistSqrs[i] = (firstTrainOrigin - nodes[i].position).sqrMagnitude;
            }
            for (int i = 0; i < trainTrans.Length; ++i)
            {
                if (!trainTrans[i])
                    continue;

                int nodeIdx = nodeIndices[i];
                trainTrans[i].position = nodes[nodeIdx].position;
                trainTrans[i].rotation = nodes[nodeIdx].rotation;
            }
            yield return null;
        }

        mRout = null;
    }

    Transform[] GetTrainTrans(List<CGameEntity> trainBldgs)
    {
        Transform[] trainTrans = new Transform[nodes.Length];

        // Train views are resolved once, before the loop. Entries stay null where the node,
        // building or view object is missing, or where there are more nodes than train buildings.
        for (int i = 0, count = Mathf.Min(trainTrans.Length, trainBldgs.Count); i < count; ++i)
        {
            if (!nodes[i])
                continue;

            CGameEntity trainBldg = trainBldgs[i];
            if (trainBldg == null)
                continue;

            CViewEntity trainView = Singleton<CGameManager>.Instance.ViewState.FindViewEntity(trainBldg);
            if (!trainView.GameObject)
            {
                Debug.LogWarning("No GameObject for this entity: " + trainBldg.EntityName);
                continue;
            }

            trainTrans[i] = trainView.GameObject.transform;
        }

        return trainTrans;
    }
}
