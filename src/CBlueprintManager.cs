/*
 * An in-memory registry of CBlueprint objects keyed by blueprint name, together with a list of
 * IDataManager instances added through AddDataManager. Callers can look a blueprint up by name,
 * list all blueprints, or filter them by a datum key or a key–value pair.
 * GetExistingOrNewBlueprint creates and registers a blueprint that holds only a Name datum when
 * the key is absent. AddBlueprint replaces any existing entry with the same name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CBlueprintManager 
	{
		//key is the blueprintName id in the database
		protected Dictionary<string, CBlueprint> blueprintDictionary{get; set;}
        protected List<IDataManager> DataManagers;

        public int DataManagerCount
        {
            get { return DataManagers.Count; }
        }

        public CBlueprintManager()
		{
            blueprintDictionary = new Dictionary<string, CBlueprint>();
            DataManagers = new List<IDataManager>();
		}

        public void AddDataManager(IDataManager dataManager)
        {
            DataManagers.Add(dataManager);
        }

		//it is nullable
		public CBlueprint GetBlueprint(string blueprintName)
		{
			// Returns null for an unknown name; a null name makes ContainsKey throw
			// ArgumentNullException.
			if (blueprintDictionary.ContainsKey(blueprintName))
				return blueprintDictionary[blueprintName];
			else
				return null;

		}
		
		public bool TryGetBlueprint(string blueprintName, out CBlueprint blueprint)
		{
			if (blueprintDictionary.TryGetValue(blueprintName, out blueprint))
			{
				return true;
			}
			else
			{
				blueprint = null;
				return false;
			}
		}
		
		public List<CBlueprint> GetBlueprints()
		{
			// Returns a new list, so callers can change it without affecting the registry; its
			// order follows dictionary enumeration.
			List<CBlueprint> rv = new List<CBlueprint>();
			rv.AddRange(blueprintDictionary.Values);
			return rv;
		}
		
		public List<CBlueprint> GetBlueprints(string datumKey, object datumValue)
		{
			List<CBlueprint> rv = new List<CBlueprint>();
			foreach (KeyValuePair<string,CBlueprint> kv in blueprintDictionary)
			{
                object datum;
                // Equals uses the stored value's own equality, so a boxed int 5 does not match a
                // boxed long 5.
                if (kv.Value.TryGetDatum(datumKey, out datum) && datum.Equals(datumValue))
				{
					rv.Add(kv.Value);
				}
			}
			
			return rv;
		}
        public List<CBlueprint> GetBlueprints(string datumKey)
        {
            List<CBlueprint> rv = new List<CBlueprint>();
            foreach (KeyValuePair<string, CBlueprint> kv in blueprintDictionary)
            {
                if (kv.Value.DatumExists(datumKey))
                {
                    rv.Add(kv.Value);
                }
            }

            return rv;
        }

        public CBlueprint GetExistingOrNewBlueprint(string key)
        {
            CBlueprint rv;
            bool found = TryGetBlueprint(key, out rv);
            if (!found)
            {
                rv = new CBlueprint();
                // The new blueprint's Name datum equals the lookup key.
                rv.AddDatum("Name", key);
                AddBlueprint(key, rv);
            }

            return rv;
        }
		

        public void AddBlueprint(string blueprintName, CBlueprint blueprint)
        {
            // Removing the old entry first lets a repeated name replace it, where Dictionary.Add
            // alone would throw.
            if (blueprintDictionary.ContainsKey(blueprintName))
            {
                //the blueprints will likely be set back up if removed
                blueprintDictionary.Remove(blueprintName);
            }
            blueprintDictionary.Add(blueprintName, blueprint);
        }

        public void RemoveBlueprint(string blueprintName)
        {
            if (blueprintDictionary.ContainsKey(blueprintName))
            {
                blueprintDictionary.Remove(blueprintName);
            }
            else
            {
                // Removing an unknown name only logs an error; nothing is thrown.
                Debug.LogError("Tried to remove a blueprint but we can't find it. name: " + blueprintName);
            }
        }

        /// <summary>
        /// Runs once every blueprint data manager has loaded (see DCEntityBlueprintDataManager.CompleteLoad).
        /// </summary>
        public void PostProcess()
        {
            // Only logs counts, for example "40 blueprints from 3 data managers"; it does not
            // change any blueprint.
            Debug.Log(string.Format("Blueprints post-processed: {0} blueprints from {1} data managers", blueprintDictionary.Count, DataManagers.Count));
        }

	}
