/*
 * Lazily resolves a DCUIResourceGather component from a named prefab and forwards Play calls to
 * it, using its own spawnTo as the parent. If the prefab or component cannot be found, the lookup
 * is retried on each use and 0 is returned.
 */
using UnityEngine;

[System.Serializable]
public class DCUIResourceGatherFactory
{
    public PrefabPath gatherPrefab;
    public Transform spawnTo;
    
    private DCUIResourceGather mGatherPrefab = null;
    
    public float gatherAmountUpdateDelay
    {
        get { 
            if(!mGatherPrefab) 
                Init();
            
            return mGatherPrefab ? mGatherPrefab.gatherAmountUpdateDelay : 0f;
        }
    }
    
    public float Play(string id, Vector3 start, Vector3 destination)
    {
        if(!mGatherPrefab)
            Init();
        
        if(mGatherPrefab)
            return mGatherPrefab.Play(id, spawnTo, start, destination);
        
        return 0f;
    }
    
    private void Init()
    {
        // An empty prefab name leaves mGatherPrefab null, so each later call retries this lookup.
        if(!string.IsNullOrEmpty(gatherPrefab.name))
        {
            GameObject prefab = CPrefabs.GetPrefab(gatherPrefab.name);
            if(prefab)
            {
                mGatherPrefab = prefab.GetComponent<DCUIResourceGather>();
            }
        }
    }
}
