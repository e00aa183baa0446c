public abstract class DCLoadableData {

    /// <summary>
    /// This is also needed by the ILoadableData interface used in BlueprintDataManager, but it's considered a pretty base level on use
    /// </summary>
    public string ID;
    /// <summary>
    /// This is called after the data has been shoved by Unity into its native class,
    /// but before it has been submitted to the static Dictionaries for access.
    /// </summary>
    public abstract void Init();
}
