using System;

/// <summary>
/// The tutorial (FTUE) stages of the 3.0 tutorial, one DCFTUEStageData row each.
/// </summary>
public class DCFTUEStageDataVersion3_0 : DCDataManager<DCFTUEStageData>
{
	public DCFTUEStageDataVersion3_0(string path)
	{
		FilePath = path;
		// handling asset loading through the Loading Manager
		Singleton<LoadingManager>.Instance.Add(this);
	}
}
