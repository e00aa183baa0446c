using UnityEngine;

public class DCDeveloperHotspot : MonoBehaviour
{
	protected static int customCount = 0;
	protected int tapCount = 0;
	public bool isCustom = false;
	protected string message;

	/// <summary>
	/// A tap (counted) forces the battle's end: a defeat from a custom hotspot (each counted in
	/// customCount), else a victory.
	/// </summary>
	void OnMouseDown()
	{
		tapCount++;
		if (isCustom)
		{
			customCount++;
		}
		ForceCombatResult(isCustom ? DCCombatResult.Defeat : DCCombatResult.Victory);
	}

	protected void ForceCombatResult(DCCombatResult result)
	{
		CGameMode gm = Singleton<CGameManager>.Instance.GameModeManager.CurrentGameMode;
		// Only mode Id 4 may be cast to DCAttackMode here.
		if (gm.Id.Equals(4))
		{
			DCAttackMode attackMode = (DCAttackMode)gm;
			// The coroutine runs on the game manager, so its lifetime does not depend on this
			// object.
			DCGameManager.Instance.StartCoroutine(attackMode.ForceCombatResult(result));
		}
		else
		{
			message = "You can only do this from Attack Mode!";
			DCGameManager.Instance.UIManager.GetScreen<CUIGameMessageScreen>("GameMessage").AddMessage(message);
		}
	}
}
