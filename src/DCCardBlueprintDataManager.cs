/// <summary>
/// Loads card blueprint rows through the loading manager. Once loaded, it counts toward the shared
/// blueprint post-processing in DCEntityBlueprintDataManager.CompleteLoad.
/// </summary>
public class DCCardBlueprintDataManager : DataManager<DCCardBlueprintData>
{    
    public DCCardBlueprintDataManager(string path)
    {
        FilePath = path;
        // handling asset loading through the Loading Manager
        Singleton<LoadingManager>.Instance.Add(this);
    }

    protected override void PostLoad()
    {
        DCEntityBlueprintDataManager.CompleteLoad();
    }
}
