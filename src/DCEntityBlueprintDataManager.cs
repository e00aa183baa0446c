/*
 * Loads entity blueprint rows through the loading manager and coordinates blueprint
 * post-processing. The static counter in CompleteLoad is shared with the card blueprint manager:
 * each manager that finishes loading adds one and unloading removes one. Once the count reaches
 * the blueprint manager's data manager count, PostProcess runs. PrintToFile dumps every
 * blueprint's debug data as JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DCEntityBlueprintDataManager : DataManager<DCEntityBlueprintData>
{
    public DCEntityBlueprintDataManager(string path)
    {
        FilePath = path;
        // handling asset loading through the Loading Manager
        Singleton<LoadingManager>.Instance.Add(this);
    }

    public void PrintToFile( string filename )
    {
        List<Dictionary<string, object>> listEntityDicts = new List<Dictionary<string, object>>();

        // Each entry adds two dictionaries to the dump, game first and view second; an entry of
        // an unrecognized type has neither.
        DCEntityBlueprintData[] array = GetDatabase();
        foreach( DCEntityBlueprintData data in array)
        {
            CBlueprint blueprint = data.GameEntityBlueprint;
            if (blueprint != null) listEntityDicts.Add(blueprint.DebugDict);

            blueprint = data.ViewEntityBlueprint;
            if (blueprint != null) listEntityDicts.Add(blueprint.DebugDict);
        }

        // The list is written as one JSON array, overwriting any existing file.
        string text = MiniJSON.Json.Serialize(listEntityDicts);
        File.WriteAllText(filename, text);
    }

    /// <summary>
    /// Parses rows handed in directly instead of reading them from FilePath, then marks the manager
    /// loaded.
    /// </summary>
    public void LoadBuildingBlueprints(List<System.Object> data)
    {
        ParseRows(data);
        IsLoaded = true;
    }

    public static int iPostProcessCount = 0;
    public static void CompleteLoad()
    {
        iPostProcessCount++;
        // For example, with a count of 2, the first call raises the counter to 1 and does nothing,
        // and the second reaches 2 and runs PostProcess. Any later call made while the counter is
        // at or above 2 runs it again.
        if (iPostProcessCount >= DCGameManager.Instance.BlueprintManager.DataManagerCount)
        {
            DCGameManager.Instance.BlueprintManager.PostProcess();
        }
    }

    protected override void PostLoad()
    {
        DCEntityBlueprintDataManager.CompleteLoad();
    }

    public override void Unload()
    {
        base.Unload();

        // Lets a later reload count again toward the PostProcess threshold.
        iPostProcessCount--;
    }
}
