using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This allows game entities to spawn during the cutscenes.  This is mostly cosmetic.  Such as a scout respawning at the end of a ladder event.
/// 
/// This builds the entity as if it were in the menu scene, which is the main reason why actual entities wouldn't be usable.  Since we aren't simulating these entities in game
/// and just constructing prefabs that mimic the game entities, we don't need to worry about the consequences of updating entities that don't exist during a cutscene.
/// </summary>
public abstract class CutsceneEntityProxy : CutsceneObject
{
    #region Static Fields

    /// <summary>
    /// Nothing in this class reads or writes this list.
    /// </summary>
    private static List<CutsceneEntityProxy> ActiveProxies = new List<CutsceneEntityProxy>();

    #endregion

    #region Static Methods

    /// <summary>
    /// Sets up all the proxies in the scene at the time of being called.
    /// </summary>
    public static void SetupAllProxies()
    {
        DCGameManager gameManager = DCGameManager.Instance;
        for(int i = 0; i < AllCutsceneObjects.Count; i++)
        {
            if (AllCutsceneObjects[i] is CutsceneEntityProxy)
            {
                CutsceneEntityProxy entityProxy = (CutsceneEntityProxy)AllCutsceneObjects[i];
                entityProxy.Setup(gameManager);
            }
        }
    }

    #endregion

    #region Fields

    protected GameObject prefabInstance;

    #endregion

    #region Methods

    protected void Setup(DCGameManager gameManager)
    {
        // Destroys any earlier instance first so calling Setup again does not leave duplicate
        // models.
        if (prefabInstance != null)
        {
            Destroy(prefabInstance);
        }
        // With no game manager the old instance is still removed and nothing replaces it.
        if (gameManager != null)
        {
            prefabInstance = InstantiatePrefabInstance(gameManager);
        }
    }

    /// <summary>
    /// Returns the spawned model parented under the proxy, or null when nothing fits the current
    /// simulation.
    /// </summary>
    protected abstract GameObject InstantiatePrefabInstance(DCGameManager gameManager);

    #endregion
}
