using System.Collections.Generic;
using FixedMath;
using Math = System.Math;

/// <summary>
/// A job whose production is paid as tribute through the map nodes: "production_rate" a second in
/// all, of which each node gets its share.
/// </summary>
public abstract class CResourceTributeCollectionJob : CResourceCollectionJob
{
	public Fix64 ProductionRatePerSecond { get; protected set; }

	public abstract Fix64 NodeProductionRatePerSecond { get; }

	public override int ProducedAmount
	{
		get
		{
			Fix64 seconds = (Fix64)(float)(TFUtils.ServerTime - LastCollectionTime).TotalSeconds;
			return Math.Min(FixMathUtil.FloorToInt(ProductionRatePerSecond * seconds), Capacity);
		}
	}

	public override void LoadFromDict(Dictionary<string, object> jobCollectionDict)
	{
		base.LoadFromDict(jobCollectionDict);
		ProductionRatePerSecond = TFUtils.LoadFix64FromFloat(jobCollectionDict, "production_rate");
	}
}
