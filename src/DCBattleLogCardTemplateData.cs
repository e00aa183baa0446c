/*
 * Parses each battle log card template's comma-separated background color string into a Color
 * during Init. The accompanying manager registers itself with the loading manager so the templates
 * load with the rest of the data. Sprite name and result text are kept as loaded.
 */
using System;
using UnityEngine;

#region Global using statements


#endregion

[Serializable]
public class DCBattleLogCardTemplateData : DCLoadableData
{
    public string SpriteName;
    public string ResultText;

    [SerializeField] private string BGColor;

    public Color BackgroundColor { get; private set; }

    public override void Init()
    {
        string[] values = BGColor.Split(',');

        // Any string that does not split into exactly four parts leaves BackgroundColor unset and
        // only logs an error.
        if (values == null || values.Length != 4)
        {
            UnityEngine.Debug.LogError("Failed to parse battle log card template BGColor for " + ID);
        }
        else
        {
            // A component that fails to parse stays 0. For example, "1, 0.5, 0, 1" gives r=1,
            // g=0.5, b=0, a=1.
            float r = 0, g = 0, b = 0, a = 0;

            float.TryParse(values[0].Trim(), out r);
            float.TryParse(values[1].Trim(), out g);
            float.TryParse(values[2].Trim(), out b);
            float.TryParse(values[3].Trim(), out a);

            BackgroundColor = new Color(r, g, b, a);
        }

        // The raw string is dropped after parsing, so BackgroundColor is the only color source
        // afterwards.
        BGColor = null;
    }
}


public class DCBattleLogCardTemplateDataManager : DCDataManager<DCBattleLogCardTemplateData>
{
    public DCBattleLogCardTemplateDataManager(string path)
    {
        FilePath = path;
        // handling asset loading through the Loading Manager
        Singleton<LoadingManager>.Instance.Add(this);
    }
}
