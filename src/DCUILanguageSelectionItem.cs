/*
 * One row of the language list. It shows the localized label keyed by "!!LANGUAGE_" plus the enum
 * name, and on click reports its code to the owning DCUILanguageSelection.
 */
using UnityEngine;

public class DCUILanguageSelectionItem : MonoBehaviour 
{
    public UILabel langlbl;
    DCUILanguageSelection _languageSelection;
    public UIButton langBtn;

    LanguageCode langCode;
    
    
    public void ItemSetup(LanguageCode _langCode,DCUILanguageSelection langSelection)
    {

        if (langBtn != null)
        {
            // Clearing before adding keeps a single handler when the row is reused.
            langBtn.onClick.Clear();
            langBtn.onClick.Add(new EventDelegate(OnClickLangSelect));
        }
     

        langCode = _langCode;
        langlbl.text = Language.Get("!!LANGUAGE_" + langCode.ToString());

        _languageSelection = langSelection;
        if (langBtn != null)
        {
            langBtn.isEnabled = true;
        }
    }


   public void OnClickLangSelect()
   {
        // Requires ItemSetup first; before that _languageSelection is null and this throws.
        _languageSelection.OnChangeLang(langCode);
   }
}
