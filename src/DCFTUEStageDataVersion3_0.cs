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

	/// <summary>
	/// The step the player's progress resource for a stage (named by the stage's ID) reaches
	/// when the stage is done; DCBuildingUpgradedQuery grants it to mark the town hall stage done.
	/// </summary>
	public const int StageCompleteStep = 2;

	/// <summary>
	/// The first battle stage ("FTUE_FirstBattle") is done.
	/// </summary>
	public bool FirstFTUEBattleComplete
	{
		get { return IsStageComplete("FTUE_FirstBattle"); }
	}

	/// <summary>
	/// The town hall upgrade stage ("FTUE_TownHallUpgrade") is done.
	/// </summary>
	public bool TownHallUpgradeComplete
	{
		get { return IsStageComplete("FTUE_TownHallUpgrade"); }
	}

	/// <summary>
	/// The collect quest stage ("FTUE_QuestCollect") is done.
	/// </summary>
	public bool QuestCollectComplete
	{
		get { return IsStageComplete("FTUE_QuestCollect"); }
	}

	/// <summary>
	/// The wood collecting stage ("FTUE_CollectWood") is done.
	/// </summary>
	public bool CollectWoodComplete
	{
		get { return IsStageComplete("FTUE_CollectWood"); }
	}

	/// <summary>
	/// The outpost intro stage ("FTUE_OutpostIntro") is done.
	/// </summary>
	public bool OutpostIntroComplete
	{
		get { return IsStageComplete("FTUE_OutpostIntro"); }
	}

	/// <summary>
	/// The gem store stage ("FTUE_GemStore") is done.
	/// </summary>
	public bool GemStoreFTUEComplete
	{
		get { return IsStageComplete("FTUE_GemStore"); }
	}

	/// <summary>
	/// Every stage of the tutorial is done.
	/// </summary>
	public bool FTUEComplete
	{
		get { return Array.TrueForAll(DatabaseArray, stage => IsStageComplete(stage.ID)); }
	}

	private bool IsStageComplete(string stageId)
	{
		CResource progress = DCGameManager.Instance.Player.ResourceManager.GetResource(stageId);
		return progress != null && progress.GetAmount() >= StageCompleteStep;
	}
}
