namespace BehaviorTreeLib
{
	/// <summary>
	/// The behaviour trees' manager, one for the game (a <see cref="DetachedSingleton{T}"/>).
	/// </summary>
	public class BehaviorTreeManager : DetachedSingleton<BehaviorTreeManager>
	{
	}
}
