/*
 * Spawns a burst of gather items in a ring around a centre point; each item then moves on to a
 * destination. A prefab is chosen from the configured list, either the first entry or the entry
 * matching an ID, and every spawned item reports back through onFinish. The item is then released
 * to the pool or destroyed, and isFinish tracks when all count items have reported. Play returns
 * an estimate of the longest item delay.
 */
using UnityEngine;
using System.Collections;

public class DCUIResourceGather : MonoBehaviour
{
    [Tooltip("The first item is the default if no ID is specified.")]
    public Item[] prefabs;
    public Transform spawnTo;
    
    public float incDelay;
    public float incMidDelay;
    public int modulusCheck;
    public bool usePool = false;
    
    private int mFinishCount = 0;
    
    [Header("Animation Data")]
    public int count = 8;
    
    public float appearRadiusMin = 1.0f;
    public float appearRadiusMax = 1.5f;
    
    public float startDelay = 0.2f;
    
    public float gatherAmountUpdateDelay = 1f;
    
    [System.Serializable]
    public struct Item
    {
        public string id;
        public PrefabPath prefab;
        public string iconSpriteRef;
    }
    
    /// <summary>
    /// True once as many items have finished as count; it is reset at the start of each spawning
    /// Play.
    /// </summary>
    public bool isFinish
    {
        get { return mFinishCount >= count; }
    }
    
    public float Play(Vector3 center, Vector3 destination)
    {
        return Play(spawnTo, center, destination);
    }
    
    /// <summary>
    /// Always uses the first prefab entry; it returns 0 when the list is empty or that entry has no
    /// prefab name.
    /// </summary>
    public float Play(Transform spawnToOverride, Vector3 center, Vector3 destination)
    {
        if(prefabs.Length == 0 || string.IsNullOrEmpty(prefabs[0].prefab.name))
        {
            Debug.LogWarning("Prefab is not setup properly.");
            return 0f;
        }
        
        GameObject prefab = CPrefabs.GetPrefab(prefabs[0].prefab.name);
        string iconSpriteRef = prefabs[0].iconSpriteRef;
        
        if(!prefab)
        {
            Debug.LogWarning("Unable to get resource gather prefab for: " + prefabs[0].id);
            return 0f;
        }
        
        return Play(prefab, iconSpriteRef, spawnToOverride, center, destination);
    }
    
    public float Play(string id, Vector3 center, Vector3 destination)
    {
        return Play(id, spawnTo, center, destination);
    }
    
    /// <summary>
    /// Only the first entry with a matching id is checked; if it has no prefab name, or none
    /// matches, the prefab stays null and 0 is returned.
    /// </summary>
    public float Play(string id, Transform spawnToOverride, Vector3 center, Vector3 destination)
    {
        GameObject prefab = null;
        string iconSpriteRef = null;
        for(int i = 0; i < prefabs.Length; i++)
        {
            if(prefabs[i].id == id)
            {
                if(!string.IsNullOrEmpty(prefabs[i].prefab.name))
                {
                    prefab = CPrefabs.GetPrefab(prefabs[i].prefab.name);
                    iconSpriteRef = prefabs[i].iconSpriteRef;
                }
                break;
            }
        }
        
        if(!prefab)
        {
            Debug.LogWarning("Unable to get resource gather prefab for: " + id);
            return 0f;
        }
        
        return Play(prefab, iconSpriteRef, spawnToOverride, center, destination);
    }
    
    private float Play(GameObject prefab, string iconSpriteRef, Transform aSpawnTo, Vector3 center, Vector3 destination)
    {
        // Resetting here means a new burst restarts the finished count even if an earlier burst is
        // still running.
        mFinishCount = 0;
        
        Vector3 radiiDir = Vector3.up;
        float angle = 0;
        // With count 8 this is 45 degrees.
        float angleInc = 360f / count;
        
        float delay = 0f;
        float midDelay = 0f;
        
        float maxDelay = 0f;
        
        for(int i = 0; i < count; i++)
        {
            GameObject obj;
            
            if(usePool)
            {
                obj = PoolManager.FetchChild(prefab, aSpawnTo);
            }
            else
            {
                obj = aSpawnTo.InstantiateAsChild(prefab);
            }
            
            var itm = obj.GetComponent<DCUIResourceGatherItem>();
            
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            
            if(!string.IsNullOrEmpty(iconSpriteRef) && itm.icon)
                itm.icon.spriteName = iconSpriteRef;
            
            itm.Play(startDelay + delay, midDelay, center, center + (radiiDir * Random.Range(appearRadiusMin, appearRadiusMax)), destination);
            itm.onFinish += OnGatherFinish;
            
            angle += angleInc;
            // The rotation builds on the already rotated direction, so with 45 degree steps items
            // point at 0, 45, 135 and then 270 degrees.
            radiiDir = Quaternion.Euler(0f, 0f, angle) * radiiDir;
            
            // The returned value follows the largest combined delay of any item.
            float d = delay + midDelay + itm.delay;
            if(d > maxDelay)
                maxDelay = d;
            
            // With a positive modulusCheck only every modulusCheck-th item moves the delays on.
            if(modulusCheck <= 0 || i % modulusCheck == 0)
            {
                // With modulusCheck 3, the delays grow after items 0, 3 and 6.
                delay += incDelay;
                midDelay += incMidDelay;
            }
        }
        
        maxDelay += startDelay;
        
        return maxDelay;
    }
    
    /// <summary>
    /// Unsubscribing first means a pooled object that is fetched again does not report twice;
    /// disposal follows the current usePool setting.
    /// </summary>
    private void OnGatherFinish(DCUIResourceGatherItem itm)
    {
        mFinishCount++;
        
        itm.onFinish -= OnGatherFinish;
        
        if(usePool)
        {
            PoolManager.Release(itm.gameObject);
        }
        else
        {
            GameObject.Destroy(itm.gameObject);
        }
    }
    
    private IEnumerator DoFinishPlay(float delay, System.Action onFinish)
    {
        yield return new WaitForSeconds(delay);
        
        onFinish();
    }
}
