using System;

/// <summary>
/// The languages the game has ("LanguageSelection"), a row each; choosing one switches the game's
/// texts to it.
/// </summary>
public class DCUILanguageSelection : CUIScreen
{
	public UIGrid languages;

	public override void Setup()
	{
		foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
		{
			UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab("Language_Item"), languages.gameObject).GetComponent<DCUILanguageSelectionItem>().ItemSetup(code, this);
		}
	}

	public void OnChangeLang(LanguageCode code)
	{
		Language.SwitchLanguage(code);
		DCGameManager.Instance.UIManager.QueuePopTo(Id, true);
	}
}
