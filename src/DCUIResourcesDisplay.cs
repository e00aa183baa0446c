using System;
using UnityEngine;

/// <summary>
/// The player's resources on a HUD, a row each; a gather flies an amount's icons from a point of
/// the screen to its resource's row, whose amount then shows the new total.
/// </summary>
public class DCUIResourcesDisplay : MonoBehaviour
{
	[Serializable]
	public class Row
	{
		public string resource;
		public UILabel amountLabel;
	}

	public Row[] rows = new Row[0];
	public DCUIResourceGatherFactory gatherFactory;

	/// <summary>
	/// The rows follow the player's amounts from now on.
	/// </summary>
	public void Init()
	{
		foreach (Row row in rows)
		{
			Row shown = row;
			CResource resource = DCGameManager.Instance.Player.ResourceManager.GetResource(row.resource);
			if (resource != null)
			{
				resource.onResourceUpdated += amount => shown.amountLabel.text = amount.ToString();
			}
		}
		Refresh();
	}

	/// <summary>
	/// Each row shows the player's amount.
	/// </summary>
	public void Refresh()
	{
		foreach (Row row in rows)
		{
			CResource resource = DCGameManager.Instance.Player.ResourceManager.GetResource(row.resource);
			row.amountLabel.text = (resource != null ? resource.GetAmount() : 0).ToString();
		}
	}

	public void DisplayGather(string resourceType, Vector3 worldStart, int amount)
	{
		DisplayGather(resourceType, worldStart, amount, null);
	}

	/// <summary>
	/// Flies the resource's icons from worldStart (UI world space) to its row; when they are
	/// there the display refreshes and onDone, when given, is called.
	/// </summary>
	public void DisplayGather(string resourceType, Vector3 worldStart, int amount, Action onDone)
	{
		Row row = Array.Find(rows, r => r.resource == resourceType);
		Vector3 destination = row != null ? row.amountLabel.transform.position : transform.position;
		float time = gatherFactory.Play(resourceType, worldStart, destination);
		StartCoroutine(Arrived(time + gatherFactory.gatherAmountUpdateDelay, onDone));
	}

	private System.Collections.IEnumerator Arrived(float time, Action onDone)
	{
		yield return new WaitForSeconds(time);
		Refresh();
		if (onDone != null)
		{
			onDone();
		}
	}
}
