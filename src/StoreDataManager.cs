/*
 * Loads store packages from Blueprints/db_StoreData.json and registers itself with LoadingManager
 * when it is built. Instance creates it lazily on first access. Callers can look up a package by
 * product ID or build the currency-store list. That list keeps only visible packages inside their
 * date window, and lets a replacement package take its target's place.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class StoreDataManager : DCDataManager<StoreData>
{
    /// <summary>
    /// This marker start date means "always active", so the date window is skipped for it.
    /// </summary>
    public static readonly DateTime DEFAULT_START_DATE = DateTime.MinValue;

    private static StoreDataManager _instance = null;

    public StoreDataManager(string path)
    {
        FilePath = path;
        Singleton<LoadingManager>.Instance.Add(this);
    }

    public string MassagedApplicationIdentifier
    {
        get { return SQSettings.BundleIdentifier.Replace("-", "_"); }
    }

    /// <summary>
    /// The first access builds the manager, and building it is what registers it with
    /// LoadingManager.
    /// </summary>
    public static StoreDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StoreDataManager(Path.Combine("Blueprints", "db_StoreData.json"));
            }
            return _instance;
        }
    }

    /// <summary>
    /// Scans the entries in order and returns the first match, or null. With forCurrencyStoreOnly,
    /// a matching entry that is not shown in the currency store is passed over and the scan goes
    /// on. With prependIdentifier, "gems1" on bundle "com.a-b" is looked up as "com.a_b.gems1".
    /// </summary>
    public StoreData GetDataByProductID(string id, bool forCurrencyStoreOnly = false, bool prependIdentifier = false)
    {
        string productID = prependIdentifier ? MassagedApplicationIdentifier + "." + id : id;

        foreach (StoreData entry in DatabaseArray)
        {
            bool matches = entry.ProductID == productID;
            if (matches && (!forCurrencyStoreOnly || entry.showInCurrencyStore))
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// The window includes its start and excludes its end, and a negative duration leaves it open.
    /// With a start on day 10 and 3 days, day 12 is active and day 13 is not.
    /// </summary>
    private bool IsDateTimeActive(DateTime dateTime, DateTime activeDateTime, int durationDays)
    {
        if (dateTime.Ticks < activeDateTime.Ticks)
            return false;
        if (durationDays < 0)
            return true;
        return dateTime.Ticks < activeDateTime.AddDays(durationDays).Ticks;
    }

    public List<StoreData> GetActiveDataForCurrencyStore(DateTime currentTime)
    {
        var activeData = new List<StoreData>();
        var hiddenPackageIDs = new List<string>();
        // Replacement targets are checked against the manager held by DCGameManager, not against
        // this instance.
        var storeDataManager = DCGameManager.Instance.MiscDataManager.GetDataManager<StoreDataManager>();

        // The result depends on key order. A replacement overwrites its target only if the target
        // was added earlier. If the replacement comes first, the target's ID is recorded as hidden
        // and it is skipped later.
        foreach (string key in Database.Keys)
        {
            StoreData data = Database[key];
            if (!data.showInCurrencyStore)
                continue;

            bool isActive = data.startDate == DEFAULT_START_DATE || IsDateTimeActive(currentTime, data.startDate, data.Duration);
            if (!isActive)
                continue;

            // A package counts as a replacement only if ReplacePackageID is non-empty and names a
            // package that exists.
            bool replacesPackage = !String.IsNullOrEmpty(data.ReplacePackageID) && storeDataManager.Contains(data.ReplacePackageID);
            if (replacesPackage)
            {
                int replacedIndex = -1;
                if (data.hideReplacedPackage)
                {
                    string replacedID = data.ReplacePackageID;
                    replacedIndex = activeData.FindIndex(entry => entry.ID == replacedID);
                }

                // If the target is not hidden or not yet in the list, the replacement is added
                // next to it.
                if (replacedIndex >= 0)
                    activeData[replacedIndex] = data;
                else
                    activeData.Add(data);

                // The hidden ID is recorded so a target met later in the loop is left out.
                if (data.hideReplacedPackage)
                    hiddenPackageIDs.Add(data.ReplacePackageID);
            }
            else if (!hiddenPackageIDs.Contains(data.ID))
            {
                activeData.Add(data);
            }
        }

        return activeData;
    }
}
