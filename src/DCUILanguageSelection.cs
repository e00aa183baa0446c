using System;

/// <summary>
/// The languages the game has ("LanguageSelection"), a row each; choosing one switches the game's
/// texts to it.
/// </summary>
public class DCUILanguageSelection : CUIScreen
{
	public UIGrid languages;

	/// <summary>
	/// Builds the rows anew each time, so their names are in the current language.
	/// </summary>
	public override void PushScreen(ScreenInfo info, Action<CUIScreen> pushCompleteCallback)
	{
		UnityExtensions.DestroyAllChildren(languages.transform);
		foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
		{
			UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("Language_Item"), languages.gameObject).GetComponent<DCUILanguageSelectionItem>().ItemSetup(code, this);
		}
		base.PushScreen(info, pushCompleteCallback);
	}

	public void OnChangeLang(LanguageCode code)
	{
		Language.SwitchLanguage(code);
		DCGameManager.Instance.UIManager.QueuePopTo(Id, true);
	}
}
