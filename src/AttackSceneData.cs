/// <summary>
/// A battlefield: its grid, blockers, where the gate stands and the enhancers placed on it.
/// </summary>
public class AttackSceneData : DCSceneData
{
	public DCSceneDataModelGrid grid = new DCSceneDataModelGrid();
	public DCSceneDataModelEntity gate = new DCSceneDataModelEntity();
	public GroupedEnhancerModels[] enhancers = new GroupedEnhancerModels[0];
}
