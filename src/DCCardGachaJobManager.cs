using System;
using System.Collections.Generic;

/// <summary>
/// A gacha offer's timer: the offer is bought again once AvailableTime has come.
/// </summary>
public class DCCardGachaJob
{
	public string GachaOfferId { get; private set; }

	public DateTime AvailableTime { get; private set; }

	public TimeSpan RemainingTime
	{
		get { return AvailableTime - TFUtils.ServerTime; }
	}

	/// <summary>
	/// Reads "gacha_offer_id" and "next_available_time" (milliseconds since 1970).
	/// </summary>
	public void LoadFromDict(Dictionary<string, object> dict)
	{
		GachaOfferId = TFUtils.LoadString(dict, "gacha_offer_id");
		AvailableTime = TFUtils.FromServerTimestamp(TFUtils.LoadLong(dict, "next_available_time"));
	}
}

/// <summary>
/// The player's gacha offers ("timed_gacha_jobs" of the server's data), one job each.
/// </summary>
public class DCCardGachaJobManager
{
	public DCCardGachaJobManager()
	{
		Jobs = new List<DCCardGachaJob>();
	}

	public List<DCCardGachaJob> Jobs { get; private set; }

	public event Action<DCCardGachaJob> onJobUpdated;

	public void LoadFromDict(Dictionary<string, object> playerDict)
	{
		Jobs.Clear();
		foreach (Dictionary<string, object> jobDict in TFUtils.LoadList<Dictionary<string, object>>(playerDict, "timed_gacha_jobs"))
		{
			DCCardGachaJob job = new DCCardGachaJob();
			job.LoadFromDict(jobDict);
			Jobs.Add(job);
		}
	}

	/// <summary>
	/// The offer's job as the server now has it; listeners are told.
	/// </summary>
	public void UpdateJobFromDict(string gachaOfferId, Dictionary<string, object> jobDict)
	{
		DCCardGachaJob job = Jobs.Find(j => j.GachaOfferId == gachaOfferId);
		if (job == null)
		{
			job = new DCCardGachaJob();
			Jobs.Add(job);
		}
		job.LoadFromDict(jobDict);
		if (onJobUpdated != null)
		{
			onJobUpdated(job);
		}
	}
}
