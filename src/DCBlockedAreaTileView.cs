using UnityEngine;

/// <summary>
/// Shows the tiles where troops may not be deployed; isHidden hides it whatever it was asked to
/// show.
/// </summary>
public class DCBlockedAreaTileView : DCIBlockedAreaView
{
	private DCBlockedAreaGrid grid;
	private bool hidden;

	/// <summary>
	/// Set by the debug display switch (DCToggleDisplay).
	/// </summary>
	public bool isHidden
	{
		get { return hidden; }
		set { hidden = value; }
	}

	public void Setup(DCBlockedAreaGrid blockedAreaGrid)
	{
		grid = blockedAreaGrid;
	}

	public void Cleanup()
	{
		grid = null;
	}

	public void SetFilter(BlockedFilterInfo info)
	{
	}

	public void ResetFilter()
	{
	}

	public void EnableBlockedArea(bool show)
	{
	}

	public void FlashBlockedArea()
	{
	}
}
