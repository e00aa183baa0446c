/*
 * Describes one store package that is loaded as serialized data. Init must run after loading: it
 * moves PackageID into ID, puts the bundle identifier in front of the Google product ID, parses
 * the start date and turns the string flags into booleans, clearing each raw field. The getters
 * then expose prices, currencies and the sale window, with EndDate derived from startDate and
 * Duration. The quantity methods use the USD price in place of a count when a side's currency is
 * "USD".
 */
using System;
using UnityEngine;

[Serializable]
public class StoreData : DCLoadableData
{
    public string PackageImage;
    public string PackageImage2;

    [UnityEngine.SerializeField] string ProductID_iOS;
    [UnityEngine.SerializeField] string ProductID_Google;

    public int CurrencyCountTo;
    public int CurrencyCountFrom;
    public int BonusPercent;
    public int Duration;
    public string ReplacePackageID;
    public string Name;
    public string Description;
    public string UpsellText;
    public string Tagline;
    public string ConfirmButtonText;

    [UnityEngine.SerializeField] float PriceInUSDForAnalytics;

    [UnityEngine.SerializeField] float DiscountPrice;

    [UnityEngine.SerializeField] float Original_Price_Discount_Percent;

    [UnityEngine.SerializeField] string Convert_Currency_From;

    [UnityEngine.SerializeField] string Convert_Currency_To;

    [UnityEngine.SerializeField] string PackageID;

    [UnityEngine.SerializeField] string StartDate;

    [UnityEngine.SerializeField] string HideReplacedPackage;

    [UnityEngine.SerializeField] string ShowInCurrencyStore;

    [UnityEngine.SerializeField] string Featured;

    [UnityEngine.SerializeField] string ConversionStoreItem;


    /// <summary>
    /// Returns the Google product ID whatever the platform. After Init it carries the bundle
    /// prefix.
    /// </summary>
    public string ProductID
    {
        get
        {
            return ProductID_Google;
        }
    }
    public float PriceInUSD { get { return PriceInUSDForAnalytics; } }
    public float DiscountPriceInUSD { get { return DiscountPrice; } }
    public float OriginalPriceDiscountPercent { get { return Original_Price_Discount_Percent; } }
    public string CurrencyConvertFrom { get { return Convert_Currency_From; } }
    public string CurrencyConvertTo { get { return Convert_Currency_To; } }
    public DateTime startDate { get; private set; }
    public bool hideReplacedPackage { get; private set; }
    public bool showInCurrencyStore { get; private set; }
    public bool showInFeaturedTab { get; private set; }
    public bool conversionStoreItem { get; private set; }

    /// <summary>
    /// A negative Duration means no end, so the result is DateTime.MaxValue. Duration 7 gives
    /// startDate plus 7 days, and Duration 0 gives startDate itself.
    /// </summary>
    public DateTime EndDate
    {
        get
        {
            var tempDateTimeValue = DateTime.MaxValue;
            if (Duration >= 0)
            {
                tempDateTimeValue = startDate.AddDays(Duration);
            }
            return tempDateTimeValue;
        }
    }

    /// <summary>
    /// Run Init only once per object: each call puts the identifier in front of the product ID
    /// again and clears the raw fields it reads.
    /// </summary>
    public override void Init()
    {
        ID = PackageID;
        PackageID = null;

        // Hyphens become underscores, so bundle "com.a-b" and product "gems1" give
        // "com.a_b.gems1". This matches StoreDataManager.MassagedApplicationIdentifier, so a
        // lookup with prependIdentifier finds the entry.
        string massagedAreaID = SQSettings.BundleIdentifier.Replace("-", "_");

        ProductID_Google = massagedAreaID + "." + ProductID_Google;
        Debug.LogWarning("Got Android Product ID: " + ProductID_Google);

        // An empty StartDate keeps DEFAULT_START_DATE, which the manager treats as always active.
        // Text DateTime.Parse cannot read makes it throw FormatException.
        startDate = StoreDataManager.DEFAULT_START_DATE;
        if (!String.IsNullOrEmpty(StartDate))
        {
            startDate = DateTime.Parse(StartDate);
            StartDate = null;
        }

        // Each string flag becomes a bool with false as the fallback, and the raw string is then
        // cleared.
        hideReplacedPackage = TFUtils.LoadBool(HideReplacedPackage, false);
        HideReplacedPackage = null;

        showInCurrencyStore = TFUtils.LoadBool(ShowInCurrencyStore, false);
        ShowInCurrencyStore = null;

        showInFeaturedTab = TFUtils.LoadBool(Featured, false);
        Featured = null;

        conversionStoreItem = TFUtils.LoadBool(ConversionStoreItem, false);
        ConversionStoreItem = null;

    }

    /// <summary>
    /// When the cost currency is "USD", this returns the USD price and not CurrencyCountFrom. With
    /// PriceInUSD 4.99 it returns 4.99.
    /// </summary>
    public float GetCostCurrencyQuantity()
    {
        if (CurrencyConvertFrom == "USD")
            return PriceInUSD; // Price of the product in a non-free currency is the amount of USD that matches it.
        return CurrencyCountFrom;
    }

    /// <summary>
    /// This mirrors the cost side: a "USD" target gives PriceInUSD, and any other target gives
    /// CurrencyCountTo.
    /// </summary>
    public float GetBenefitCurrencyQuantity()
    {
        if (CurrencyConvertTo == "USD") {
            return PriceInUSD;
        }
        return CurrencyCountTo;
    }

    /// <summary>
    /// Looks up the display name for CurrencyConvertTo through the game's resource-types manager.
    /// </summary>
    public string GetBenefitCurrencyName()
    {
        return DCGameManager.Instance.MiscDataManager.GetDataManager<DCResourceTypesDataManager>().GetDisplayName(CurrencyConvertTo);
    }
}
