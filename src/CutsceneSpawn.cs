using UnityEngine;

/// <summary>
/// This allows a cutscene object to spawn a prefab with a position offset.
/// </summary>
public class CutsceneSpawn : MonoBehaviour
{
    #region Fields

    //Disabling Default Field Warnings
    #pragma warning disable 0649

    /// <summary>
    /// The prefab to spawn when Spawn() is called.
    /// </summary>
    public GameObject prefab;
    /// <summary>
    /// The transform to spawn the prefab as a child of. If not set, spawns as a child of this transform.
    /// </summary>
    public Transform spawnTo;
    /// <summary>
    /// The offset at which the prefab is spawned.
    /// </summary>
    public Vector3 spawnOfs;

    #pragma warning restore 0649
    
    #endregion


    #region Methods

    /// <summary>
    /// Instantiates the specified prefab at the offset position and reseting rotation and scale.
    /// </summary>
    public void Spawn()
    {
        // Unity's object truthiness treats a destroyed spawn target as unset and falls back to
        // this transform.
        Transform spawnOwner = spawnTo ? spawnTo : transform;
        GameObject spawnedObj = spawnOwner.InstantiateAsChild(prefab);
        // Local values are set after instantiation so the prefab's own transform is ignored and
        // the offset is relative to the owner.
        spawnedObj.transform.localPosition = spawnOfs;
        spawnedObj.transform.localRotation = Quaternion.identity;
        spawnedObj.transform.localScale = Vector3.one;
    }

    #endregion
}
