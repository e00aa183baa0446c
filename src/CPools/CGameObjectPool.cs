/*
 * Keeps a set of inactive instances of one prefab and hands them out on request, and can double
 * its size when it runs out. The constructor fills the pool to capacity. Retrieve pops an object
 * and activates it; Restore reparents it, deactivates it and pushes it back. Capacity counts every
 * object the pool has created, so an object can be restored only while fewer than that many are
 * stored.
 */
using UnityEngine;
using CPools;
using System.Collections.Generic;
using System;

namespace CPools
{
	public class CGameObjectPool {

	    private CacheList<GameObject> pool;
		private bool allowGrowing;
		private GameObject prefab;
		private GameObject parent;
		/// <summary>
		/// When set, each new instance and all of its descendants take the parent's layer.
		/// </summary>
		private bool mIsMatchLayerToParent;
		
		private System.Action<GameObject> onCreate;

	    public CGameObjectPool(GameObject prefab, GameObject parent, int size, bool allowGrowing, System.Action<GameObject> onCreate = null) {
			Init(prefab, parent, size, allowGrowing, false, onCreate);
	    }
	    
	    public CGameObjectPool(GameObject prefab, GameObject parent, int size, bool allowGrowing, bool matchLayerToParent, System.Action<GameObject> onCreate = null) {
			Init(prefab, parent, size, allowGrowing, matchLayerToParent, onCreate);
	    }
	    
	    public int Size {
	    	get { return pool.Capacity; }
	    	set {
	    		// Growing creates exactly the missing objects: raising capacity from 4 to 8
	    		// creates and stores 4 new ones. When allowGrowing is false, the assignment does
	    		// nothing.
	    		if (allowGrowing) {
	    			int dif = value - pool.Capacity;
	    			if (dif > 0) {
		    			pool.ExpandCapacityTo(value);
		    			for (int i = 0; i < dif; ++i) {
		    				Restore(CreateObject());
		    			}
		    		} else {
		    			throw new Exception("Cannot shrink size of Pool.");
		    		}
	    		}
	    	}
	    }
	    
	    public void ChangeParent(GameObject parent) {
	    	// Only stored objects are moved. Checked-out objects keep their current parent until
	    	// they are restored.
	    	if (pool == null || parent == null) return;
	    	this.parent = parent;
	    	for (int i = 0; i < pool.Count; ++i) {
	    		// The truth test skips entries whose GameObject has been destroyed.
	    		if (pool[i]) pool[i].transform.parent = parent.transform;
	    	}
	    }
	    
	    private void Init(GameObject prefab, GameObject parent, int size, bool allowGrowing, bool matchLayerToParent, System.Action<GameObject> onCreate) {
	    	this.pool = new CacheList<GameObject>(size);
			this.allowGrowing = allowGrowing;
			this.prefab = prefab;
			this.parent = parent;
			this.onCreate = onCreate;
			this.mIsMatchLayerToParent = matchLayerToParent;
			// Each new object goes in through Restore, so the pool starts full.
			for (int i = 0; i < pool.Capacity; ++i) {
				Restore(CreateObject());
			}
	    }
	    
	    public GameObject Retrieve() {
	    	GameObject obj = null;
			if (pool.Count > 0) {
				obj = pool.Pop();
			} else if (allowGrowing) {
				// Doubling goes through the Size setter, which both expands capacity and fills the
				// new slots.
				Size *= 2;
				obj = pool.Pop();
			} 
			
			// obj is still null when the pool was empty and growing is not allowed.
			if (obj == null) {
				throw new Exception("There are no more objects from the pool to retrieve. Consider increasing the pool's capacity or allowing the pool to grow.");
			}
	    	
			obj.SetActive(true);
			return obj;
	    }
		
	    
	    public T Retrieve<T>() where T : Component {
	    	GameObject obj = Retrieve();
	    	T comp = obj.GetComponent<T>();
	    	if (comp == null) {
	    		throw new Exception(string.Format("{0} does not have the component {1} attached to it.", obj.name, typeof(T).Name));
	    	}
	    	return comp;
	    }
	    
	    public void Restore(GameObject obj) {
	        // A full pool means every object it created is already stored, so the object being
	        // restored cannot be one of them.
	        if (pool.Count < pool.Capacity) {
		        pool.Add(obj);
				obj.transform.parent = (parent) ? parent.transform : null;
				obj.SetActive(false);
	        } else {
	        	throw new Exception("Trying to restore an object to a pool that is already full. Are you adding an object to the pool that did not originate from it?");
	        }
	    }
	    
	    public void RestoreListAndClear(List<GameObject> list) {
	    	// Walks the list backwards, so the last element is pushed first and ends up deepest in
	    	// the pool.
	    	for (int i = list.Count - 1; i >= 0; --i) {
	    		Restore(list[i]);
	    	}
	    	list.Clear();
	    }
	    
	    public void RestoreListAndClear(CacheList<GameObject> list) {
	    	for (int i = list.Count - 1; i >= 0; --i) {
	    		Restore(list[i]);
	    	}
	    	list.Clear();
	    }
	    
	    public void Destroy() {
	    	// Only stored objects are destroyed; checked-out ones remain in the scene.
	    	foreach (GameObject obj in pool) {
	    		UnityEngine.Object.Destroy(obj);
	    	}
	    	pool.Clear();
	    }
	    
	    private GameObject CreateObject() {
			GameObject obj = UnityUtils.InstantiateAsChild(prefab, parent);
			if (mIsMatchLayerToParent)
				SetLayerGO(obj, parent.layer);
			
			if (onCreate != null)
				onCreate(obj);
			
			// onCreate runs before the object is deactivated.
			obj.SetActive(false);
			return obj;
		}
		
		private void SetLayerGO(GameObject go, int layer) {
			go.layer = layer;
			foreach (Transform child in go.transform) {
				SetLayerGO(child.gameObject, layer);
			}
		}
	}
}
