using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region Global using statements

using System.Linq;

#endregion

/// <summary>
/// The base class of all Data Managers
/// </summary>
public abstract class DCDataManager<T> : IDataManager where T : DCLoadableData
{
    protected DCDataManager() {}

    private bool isLoaded;

    public string FilePath { get; set; }

    protected Dictionary<string, T> Database = new Dictionary<string, T>();
    protected T[] DatabaseArray = new T[0];

    /// <summary>
    /// Optional dependencies to block loading until they finish
    /// </summary>
    protected List<IDataManager> Dependencies = new List<IDataManager>();

    public bool IsLoaded {
        get
        {
            return isLoaded;
        }
        set
        {
            isLoaded = value;
        }
    }

    /// <summary>
    /// Grabs the Json file from the Session Manager and sets the public data structure
    /// Then walks over the list, assigning data and prompting the individual entry to Initialize itself
    /// Then enters the completed data into the Database for fast access, at the cost of footprint space.
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator Load()
    {
        bool useLocal = false;

        IsLoaded = false;

        // Wait for all dependencies to be loaded first before loading this manager's itself
        foreach (IDataManager dependency in Dependencies)
        {
            while (!dependency.IsLoaded)
                yield return null;
        }

        // The JSON file must wrap its rows in a top-level array named "d", matching DataArray.
        DataArray jsonData = Singleton<SessionManager>.Instance.GetJsonUtilityAsset<DataArray>(FilePath, "d", useLocal);
        DatabaseArray = jsonData.d;
        Database.Clear();

        for (int i = 0; i < DatabaseArray.Length; ++i)
        {
            T data = DatabaseArray[i];
            data.Init();

            // Rows with an empty ID stay reachable by index but not by ID; a null ID would throw
            // in ContainsKey.
            if (data.ID != string.Empty)
            {
                if (Database.ContainsKey(data.ID))
                {
                    // A duplicate ID keeps the last row for lookup by ID, while both rows stay in
                    // DatabaseArray.
                    Database[data.ID] = data;
                }
                else
                {
                    Database.Add(data.ID, data);
                }
            }
        }

        // IsLoaded is set before PostLoad so that managers waiting on this one can go ahead even
        // while PostLoad runs.
        IsLoaded = true;
        // does nothing unless overridden
        PostLoad();
        yield return null;
    }

    protected virtual void PostLoad() {}

    public void AddDependency(IDataManager manager)
    {
        if (Dependencies == null)
        {
            Dependencies = new List<IDataManager>();
        }
        Dependencies.Add(manager);
    }

    /// <summary>
    /// Check if entry exists.
    /// 
    /// </summary>
    public bool Contains(string ID)
    {
        return Database.ContainsKey(ID);
    }

    /// <summary>
    /// Trys to get data by ID.
    /// 
    /// </summary>
    public T GetData(string ID)
    {
        if (Database.ContainsKey(ID))
        {
            return Database[ID];
        }

        return null;
    }


    /// <summary>
    /// Gets the data by index.
    /// 
    /// </summary>
    public T GetData(int index)
    {
        if (index < 0 || index >= DatabaseArray.Length)
        {
            return null;
        }

        return DatabaseArray[index];
    }

    /// <summary>
    /// Gets the index of a data object.
    /// 
    /// </summary>
    public int GetIndex(T data)
    {
        return Array.IndexOf(DatabaseArray, data);
    }

    /// <summary>
    /// Searches for a item and returns the item.
    /// 
    /// </summary>
    public T Find(Predicate<T> match)
    {
        return Array.Find(DatabaseArray, match);
    }

    /// <summary>
    /// Returns the entire database array at once.
    /// 
    /// </summary>
    /// <returns></returns>
    public T[] GetDatabase()
    {
        return DatabaseArray;
    }

    /// <summary>
    /// Unloads the database.
    /// 
    /// </summary>
    public virtual void Unload()
    {
        Database.Clear();
        DatabaseArray = new T[0];
        IsLoaded = false;
    }

    [Serializable]
    public class DataArray
    {
        public T[] d;
    }
}
