/*
 * Picks a hero from the attacker's deployables and spawns its view model, which then moves along a
 * smoothed path built from the children of pathRoot. A hero qualifies when its blueprint bounds
 * round to the requested DinoSize and no other dino proxy has already claimed it. The path is
 * built in Awake, and assigning it also works out how long the walk takes. After that, UpdateTime
 * is called with an absolute time and places the spawned model at the matching point and facing on
 * the path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This allows the user to specify that a unit should be spawned and moved along a path during a cutscene.
/// It will randomly select a defeated enemy hero that is the specified size and use that as the dino to spawn.
/// </summary>
[AddComponentMenu("Dino City/Cutscene/Objects/Dino Proxy")]
public class CutsceneDinoProxy : CutsceneEntityProxy
{
    //Disabling Default Field Warnings
    #pragma warning disable 0649

    public enum DinoSize
    {
        Small = 2,
        Large = 5
    }

    [Header("Path Settings")]
    [Tooltip("Each transform that is a child of this root will define the path that the dino will follow.")]
    public Transform pathRoot;

    [Header("Dino Follow Settings")]
    public DinoSize size = DinoSize.Large;
    [Tooltip("How fast the path is traveled")]
    public float dinoSpeed = 1.0f;
    [Range(0, 1)]
    [Tooltip("How far ahead on the path to look at. This helps smooth the turning rotation.")]
    public float dinoLookAhead = 0.07f;
    public float elapsedTime = 0f;

    #pragma warning restore 0649


    /// <summary>
    /// Starts at float.MaxValue so that Progress stays near 0 until a path is assigned and the real
    /// duration replaces it.
    /// </summary>
    private float duration = float.MaxValue;
    /// <summary>
    /// Set by InstantiatePrefabInstance and read by HeroIdAssigned on every proxy, so two dino
    /// proxies never spawn the same hero.
    /// </summary>
    private DCHeroCardIdentity heroId;
    private bool airUnit = false;
    private InterpolatePath _pathToFollow = null;

    /// <summary>
    /// The setter turns path length into seconds at the current dinoSpeed. For example, points
    /// (0,0,0), (3,0,4) and (3,0,10) at speed 2 give 5/2 + 6/2 = 5.5. Changing dinoSpeed later does
    /// not update duration until the path is assigned again.
    /// </summary>
    public InterpolatePath PathToFollow
    {
        get
        {
            return _pathToFollow;
        }
        set
        {
            _pathToFollow = value;
            duration = 0;
            if (_pathToFollow != null)
            {
                for (int i = 0; i < _pathToFollow.Count - 1; i++)
                {
                    duration += ((_pathToFollow[i] - _pathToFollow[i + 1]).magnitude / dinoSpeed);
                }
            }
        }
    }

    public float Progress
    {
        get
        {
            // Fraction of the path covered, clamped to 0..1. With a duration of 5.5, an
            // elapsedTime of 11 still gives 1, so the dino stays at the end of the path.
            return Mathf.Clamp01(elapsedTime / duration);
        }
    }

    static DCHeroCardIdentity FindUnusedHeroIdentity(List<DCDeployable> deployables, DinoSize size)
    {
        // Enum.GetValues returns the members sorted by value, which gives {2, 5}. Because the
        // comparison below is strict, a tie goes to the smaller size.
        int[] sizes = (int[])System.Enum.GetValues(typeof(DinoSize));
        for (int i = 0; i < deployables.Count; i++)
        {
            if (deployables[i].identity is DCHeroCardIdentity)
            {
                DCHeroCardIdentity hero = (DCHeroCardIdentity)deployables[i].identity;
                if (!HeroIdAssigned(hero))
                {
                    DCCardIdentity.SpawnEntityInfo[] spawnInfos = hero.GetSpawnInfos();
                    CBlueprint blueprint = DCGameManager.Instance.BlueprintManager.GetBlueprint(spawnInfos[0].name);
                    FixedMath.FixVector3 scale = blueprint.GetDatum<FixedMath.FixVector3>("BoundsSize");
                    // Average edge of the blueprint bounds, snapped to the nearest size class. For
                    // example, bounds (3,4,4) average 3.67, which is 1.67 from Small and 1.33 from
                    // Large, so the hero is Large. Exactly 3.5 picks Small.
                    float boundsScale = ((float)(scale.x + scale.y + scale.z) / 3);
                    int filterSize = -1;
                    float shortestDistance = float.MaxValue;
                    for (int j = 0; j < sizes.Length; j++)
                    {
                        float distance = Mathf.Abs(sizes[j] - boundsScale);
                        if (distance < shortestDistance)
                        {
                            filterSize = sizes[j];
                            shortestDistance = distance;
                        }
                    }

                    // Returns the first match in deployables order. Only the first spawn info of
                    // each hero is measured.
                    if (filterSize == (int)size)
                    {
                        return hero;
                    }
                }
            }
        }
        return null;
    }

    static bool HeroIdAssigned(DCHeroCardIdentity heroId)
    {
        // Checks every registered cutscene object, so a hero already claimed by any dino proxy is
        // skipped.
        for (int i = 0; i < AllCutsceneObjects.Count; i++)
        {
            if (AllCutsceneObjects[i] is CutsceneDinoProxy)
            {
                CutsceneDinoProxy dino = (CutsceneDinoProxy)AllCutsceneObjects[i];
                if (dino.heroId == heroId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    protected override void Awake()
    {
        base.Awake();
        // Built once, so moving pathRoot's children after Awake does not change the route.
        PathToFollow = GetPath();
    }

    protected void OnValidate()
    {
        if (elapsedTime < 0)
        {
            elapsedTime = 0;
        }        
    }

    protected override GameObject InstantiatePrefabInstance(DCGameManager gameManager)
    {
        DCAttackSimulation atkSim = gameManager.Simulation as DCAttackSimulation;
        if (atkSim != null)
        {
            List<DCDeployable> deployables = atkSim.attackerDeploymentMgr.GetDeployables();

            // May be null when no unclaimed hero matches the size. In that case nothing spawns and
            // UpdateTime has no instance to move.
            heroId = FindUnusedHeroIdentity(deployables, size);
            if (heroId != null)
            {
                DCCardIdentity.SpawnEntityInfo[] spawnInfos = heroId.GetSpawnInfos();
                DCCardIdentity.SpawnEntityInfo spawnInfo = spawnInfos[0];
                CBlueprint blueprint = DCGameManager.Instance.BlueprintManager.GetBlueprint(spawnInfo.name);
                // Air units are raised by the global fly height when positioned in UpdateTime.
                airUnit = blueprint.GetDatum<bool>("IsAirUnit");
                return CViewEntity.InstantiateViewPrefab(spawnInfo.name, spawnInfo.level, transform);
            }
            else
            {
                //We didn't have any defeated hero of the specified size.
                return null;
            }
        }
        else
        {
            //This isn't an in game attack so we cannot have any defeated heroes.
            return null;
        }
    }

    public void UpdateTime(float timePassed)
    {
        if (PathToFollow != null)
        {
            // timePassed is total elapsed time, not a delta. Outside play mode only the time is
            // stored and the model is not moved.
            elapsedTime = timePassed;
            if (Application.isPlaying)
            {
                if (prefabInstance != null)
                {
                    // The look-ahead samples a point slightly further along the path to aim the
                    // rotation, which smooths turns.
                    InterpolatePath.LerpResult lerped = PathToFollow.LerpPosAndRot(Progress, Vector3.up, dinoLookAhead);

                    if (airUnit)
                    {
                        prefabInstance.transform.position = lerped.position + new Vector3(0, DCGlobals.Settings.Fly_Height, 0);                        
                    }
                    else
                    {
                        prefabInstance.transform.position = lerped.position;
                    }
                    prefabInstance.transform.rotation = lerped.lookRotation;
                }
            }
        }
    }

    InterpolatePath GetPath()
    {
        if (pathRoot != null)
        {
            int numChildren = pathRoot.childCount;
            // At least two children are needed to form a segment. Children are taken in sibling
            // order.
            if (numChildren > 1)
            {
                List<Vector3> vectors = new List<Vector3>(numChildren);
                for (int i = 0; i < numChildren; i++)
                {
                    vectors.Add(pathRoot.GetChild(i).position);
                }
                List<Vector3> smoothed = UnityUtils.PathSmoothSimple(vectors, 2.0f, 0.5f, 2);
                return new InterpolatePath(smoothed);
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }
}
