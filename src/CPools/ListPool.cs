using System;
using System.Collections.Generic;

namespace CPools
{
    /// <summary>
    /// Recycles List instances. Idle lists are kept in one list and handed-out lists in another, so
    /// RestoreAll can reclaim every list at once. The capacity of the idle list is the number of
    /// lists the pool owns, and Restore throws once that many are stored.
    /// </summary>
    public class ListPool<T> {
        private List<List<T>> pool;
        private bool allowGrowing;
        private List<List<T>> checkedOut;
        
        public ListPool(int capacity, bool allowGrowing) {
            pool = new List<List<T>>(capacity);
            checkedOut = new List<List<T>>(capacity);
            this.allowGrowing = allowGrowing;
            for (int i = 0; i < capacity; ++i) {
                // Initial lists go in through Restore, so they start cleared and counted in the
                // same way as returned lists.
                Restore(new List<T>());
            }
        }
        
        public List<T> Retrieve() {
            if (pool.Count > 0) {
                // Taking the last element avoids shifting the rest of the list.
                int i = pool.Count - 1;
                List<T> list = pool[i];
                pool.RemoveAt(i);
                checkedOut.Add(list);
                return list;
            } else if (allowGrowing) {
                List<T> list = new List<T>();
                // The extra capacity slot lets this new list be restored later without tripping
                // the full-pool check.
                pool.Capacity++;
                checkedOut.Add(list);
                return list;
            } else {
                throw new Exception("No lists left in the pool. Pool growing flag set to false."); 
            }
        }
        
        public List<T> Retrieve(int capacity) {
        	List<T> list = Retrieve();
        	// The returned list is empty, so any capacity can be set. For example, Retrieve(16)
        	// gives room for 16 items before the list reallocates.
        	list.Capacity = capacity;
        	return list;
        }
        
        public void Restore(List<T> list) {
            if (pool.Count < pool.Capacity) {
            	// Lists are cleared on return, so every Retrieve hands out an empty list.
            	list.Clear();
                pool.Add(list);
                // Remove is a linear search of the checked-out list.
                checkedOut.Remove(list);
            } else {
                   throw new Exception("Trying to restore a list to the pool that is already full. Are you adding a list to the pool that did not originate from it?");
            }
        }
        
        public void RestoreAll() {
            // For each thing checked out, restore it.
            for (int i = 0; i < checkedOut.Count; ++i) {
                List<T> list = checkedOut[i];
                list.Clear();
                pool.Add(list);
            }
            checkedOut.Clear();
        }
        
        // Clears out the contents of the pool including anything that is checked out.
        public void Clear() {
            // Clear each list, so memory these lists are holding onto is freed up.
            for (int i = 0; i < pool.Count; ++i) {
                pool[i].Clear();
            }
            pool.Clear();
            for (int i = 0; i < checkedOut.Count; ++i) {
                checkedOut[i].Clear();
            }
            checkedOut.Clear();
        }
    }
}
