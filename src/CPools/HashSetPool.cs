/*
 * Recycles HashSet instances. Idle sets are kept in one list and handed-out sets in another, so
 * RestoreAll can take them all back at once. The capacity of the idle list marks how many sets the
 * pool owns, and Restore refuses a set once that many are stored.
 */
using System;
using System.Collections.Generic;

namespace CPools
{
    public class HashSetPool<T> {
        private List<HashSet<T>> pool;
        private bool allowGrowing;
        private List<HashSet<T>> checkedOut;
        
        public HashSetPool(int capacity, bool allowGrowing) {
            pool = new List<HashSet<T>>(capacity);
            checkedOut = new List<HashSet<T>>(capacity);
            this.allowGrowing = allowGrowing;
            for (int i = 0; i < capacity; ++i) {
                // Initial sets go in through Restore, so they are cleared and tracked the same way
                // as returned ones.
                Restore(new HashSet<T>());
            }
        }
        
        public HashSet<T> Retrieve() {
            if (pool.Count > 0) {
                // Taking from the end means RemoveAt does not shift any elements.
                int i = pool.Count - 1;
                HashSet<T> set = pool[i];
                pool.RemoveAt(i);
                checkedOut.Add(set);
                return set;
            } else if (allowGrowing) {
                HashSet<T> set = new HashSet<T>();
                // Raising the capacity by one lets this new set be restored later without failing
                // the full-pool check.
                pool.Capacity++;
                checkedOut.Add(set);
                return set;
            } else {
                throw new Exception("No lists left in the pool. Pool growing flag set to false."); 
            }
        }
        
        public void Restore(HashSet<T> set) {
            if (pool.Count < pool.Capacity) {
            	// Sets are cleared on return, so Retrieve always hands out an empty set.
            	set.Clear();
                pool.Add(set);
                // Remove scans the checked-out list, so its cost grows with the number of sets
                // handed out.
                checkedOut.Remove(set);
            } else {
                   throw new Exception("Trying to restore a list to the pool that is already full. Are you adding a list to the pool that did not originate from it?");
            }
        }
        
        public void RestoreAll() {
            // For each thing checked out, restore it.
            for (int i = 0; i < checkedOut.Count; ++i) {
                HashSet<T> set = checkedOut[i];
                // Sets are cleared here as well, so a bulk return leaves them empty just like
                // Restore does.
                set.Clear();
                pool.Add(set);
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
