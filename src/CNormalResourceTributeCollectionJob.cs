/*
 * Reads a claim count along with the base tribute job data. It splits the job's production rate
 * evenly across those claims to get the rate per node.
 */
using UnityEngine;

[ResourceCollectionHandler(new string[] { "normal_tribute" })]
public class CNormalResourceTributeCollectionJob : CResourceTributeCollectionJob
{
	// ********************************************************************
	//// PUBLIC
	// ********************************************************************
	public int Claims { get; protected set; }
	
	// ********************************************************************
	public override FixedMath.Fix64 NodeProductionRatePerSecond {
		get {
			// The total ProductionRatePerSecond gets divided into all claims per node. Neuter.
            return ProductionRatePerSecond / (FixedMath.Fix64)Mathf.Max(Claims, 1);
		}
	}
	
	// ********************************************************************
	public override void LoadFromDict(System.Collections.Generic.Dictionary<string, object> jobCollectionDict) {
		base.LoadFromDict(jobCollectionDict);
		
		this.Claims = TFUtils.LoadInt(jobCollectionDict, "claims");
	}
	
}
