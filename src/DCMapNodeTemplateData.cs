using System;

/// <summary>
/// A kind of world map node: the zone it is in, the player level that opens the zone, and what it
/// regenerates of each soft resource.
/// </summary>
[Serializable]
public class DCMapNodeTemplateData : DCLoadableData
{
	public string Zone;
	public int UnlockLevel;
	public int SOFT_1;
	public int SOFT_2;
	public int SOFT_3;
	public int SOFT_4;

	[NonSerialized]
	public ResourceGob generationRateGob;

	public override void Init()
	{
		generationRateGob = new ResourceGob();
		generationRateGob.AddAmount("SOFT_1", SOFT_1);
		generationRateGob.AddAmount("SOFT_2", SOFT_2);
		generationRateGob.AddAmount("SOFT_3", SOFT_3);
		generationRateGob.AddAmount("SOFT_4", SOFT_4);
	}
}

public class DCMapNodeTemplateDataManager : DCDataManager<DCMapNodeTemplateData>
{
	public DCMapNodeTemplateDataManager(string path)
	{
		FilePath = path;
		// handling asset loading through the Loading Manager
		Singleton<LoadingManager>.Instance.Add(this);
	}

	public DCMapNodeTemplateData[] Templates
	{
		get { return DatabaseArray; }
	}
}
