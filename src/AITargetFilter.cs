using System.Collections.Generic;

/// <summary>
/// What the AI may target. The train's entities are never part of a saved layout: loaders add the
/// train themselves.
/// </summary>
public static class AITargetFilter
{
	/// <summary>
	/// The entity names of the train's cars.
	/// </summary>
	public static readonly string[] TrainEntityNames = new string[] { "train_car_basic" };
}
