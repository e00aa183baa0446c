/// <summary>
/// The map editor's UI helper singleton, unloaded with the others on an app unload.
/// </summary>
public class DCUIEditorHelper : Singleton<DCUIEditorHelper>
{
}
