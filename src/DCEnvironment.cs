/// <summary>
/// The battlefield or town a loader builds: its scene data (TownSceneData, AttackSceneData or
/// AttackTownSceneData).
/// </summary>
public class DCEnvironment
{
	public DCSceneData Data { get; private set; }

	public DCEnvironment(DCSceneData data)
	{
		Data = data;
	}
}
