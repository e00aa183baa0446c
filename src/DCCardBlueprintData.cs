/*
 * Turns one row of card data into a card blueprint held by the game's blueprint manager. Populate
 * reads the ID and parser type and copies any custom name/value pairs first. Then, for each known
 * type, it adds the data every card shares followed by the type-specific fields; an unknown type
 * only logs a warning. IsUnlocked compares a card's tier against the player's digsite upgrade
 * level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityExtension;

public class DCCardBlueprintData : ILoadableData
{
    public DCCardBlueprintData()
    {
    }

    /// <summary>
    /// A card is unlocked once the digsite upgrade level reaches its tier: level 3 unlocks tiers up
    /// to 3, while level 2 with a tier 3 card gives false.
    /// </summary>
    public static bool IsUnlocked(DCCardIdentity cardId)
    {
        int digsiteLevel = DCGameManager.Instance.Player.BuildingUpgradeManager.GetCurrentUpgradeLevel("bldg_digsite");
        bool unlocked = digsiteLevel >= cardId.GetCardTier();
        return unlocked;
    }

    public CBlueprint CardEntityBlueprint
    {
        get;
        protected set;
    }

    // implementation of ILoadableData
    public string ID
    {
        get;
        protected set;
    }

    #region Child-Implementation
    public void Populate(Dictionary<string, object> dict)
    {
        CBlueprintManager cbm = DCGameManager.Instance.BlueprintManager;

        this.ID = TFUtils.LoadString(dict, "ID");
        string parserString = TFUtils.LoadString(dict, "Parser Type" );

        // Custom fields go onto the blueprint before the type switch, so they reach it even when
        // the parser type is unrecognized. Their keys are also gone from dict by the time the
        // type-specific helpers read it.
        this.CardEntityBlueprint = cbm.GetExistingOrNewBlueprint(this.ID);
        this.AddCustomDataFields(dict, this.CardEntityBlueprint);

        // WARNING: using a string type tokenizer to set up Card Blueprints is not the optimal way of doing things
        switch( parserString )
        {
                // Each case looks the blueprint up again by the same ID, then adds the shared card
                // data before the type-specific fields.
                case "Hero Card":
                {
                    this.CardEntityBlueprint = cbm.GetExistingOrNewBlueprint( this.ID );
                    this.PopulateCommonCardData(dict, this.CardEntityBlueprint);
                    this.PopulateHeroCardData(dict, this.CardEntityBlueprint);
                    break;
                }

                case "Gadget Card":
                {
                    this.CardEntityBlueprint = cbm.GetExistingOrNewBlueprint( this.ID );
                    this.PopulateCommonCardData(dict, this.CardEntityBlueprint);
                    this.PopulateAirdropCardData(dict, this.CardEntityBlueprint);
                    break;
                }

                case "Train Card":
                {
                    this.CardEntityBlueprint = cbm.GetExistingOrNewBlueprint( this.ID );
                    this.PopulateCommonCardData(dict, this.CardEntityBlueprint);
                    this.PopulateTrainCardData(dict, this.CardEntityBlueprint);
                    break;
                }
                
                case "Gate Card":
                {
                    this.CardEntityBlueprint = cbm.GetExistingOrNewBlueprint( this.ID );
                    this.PopulateCommonCardData(dict, this.CardEntityBlueprint);
                    this.PopulateGateCardData(dict, this.CardEntityBlueprint);
                    break;
                }
                
                case "Building Card":
                {
                    this.CardEntityBlueprint = cbm.GetExistingOrNewBlueprint( this.ID );
                    this.PopulateCommonCardData(dict, this.CardEntityBlueprint);
                    this.PopulateBuildingCardData(dict, this.CardEntityBlueprint);
                    break;
                }
                // An unrecognized type leaves the blueprint with only the custom fields.
                default:
                    Debug.LogWarning( this.ID + " has unrecognized card blueprint parser type " + parserString );
                break;
        }
    }

	#region Helper Functions
    protected void AddCustomDataFields( Dictionary<string, object> dict, CBlueprint gameEntityBlueprint )
    {
        // Keys are copied to a list first because the loop removes entries from dict, and removing
        // while enumerating a Dictionary throws.
        List<string> keys = new List<string>(dict.Keys);
        // for each key that starts with "Custom " and ends with "Name"
        foreach(string key in keys)
        {
            // For example, "Custom 1 Name" = "Speed" pairs with "Custom 1 Value" = 5, adding a
            // datum "Speed" with value 5.
            if( key.StartsWithSimple( "Custom " ) && key.EndsWithSimple( "Name" ) )
            {
                object nameObj = dict[key];
                string name = (string)nameObj;

                // determine the corresponding value key
                string valueKey = key.Replace("Name", "Value");
                // A null or empty name adds nothing, but both keys are still removed below.
                if (name != null && name != string.Empty)
                {
                    object value;
                    // If we can't find the value, fail.
                    if(dict.TryGetValue(valueKey, out value) )
                    {
                        gameEntityBlueprint.AddDatum(name, value);
                    }
                    else
                    {
                        Debug.LogError(string.Format("Cannot get value for '{0}'. '{1}' does not exist in the dictionary.", key, valueKey));
                    }
                }

                // in either case remove the keys from our dictionary so they won't be inadvertently used elsewhere and cause confusion
                dict.Remove(key);
                dict.Remove(valueKey);
            }
        }
    }
    #endregion

    // Populates the pieces of card data found in every single card type
    protected void PopulateCommonCardData(Dictionary<string, object> dict, CBlueprint cardBlueprint )
    {
        cardBlueprint.AddDatum("Type", "Card");
        cardBlueprint.AddDatum("Display Name", TFUtils.LoadString(dict, "Display Name"));
        cardBlueprint.AddDatum("Description", TFUtils.LoadString(dict, "Description"));
        cardBlueprint.AddDatum("Special Name", TFUtils.TryLoadString(dict, "Special Name", null));
        cardBlueprint.AddDatum("Special Description", TFUtils.TryLoadString(dict, "Special Description", null));
        cardBlueprint.AddDatum("Rarity", TFUtils.LoadString(dict, "Rarity"));
        cardBlueprint.AddDatum("Image", TFUtils.LoadString(dict, "Image")); // image pathname
        cardBlueprint.AddDatum("Category", TFUtils.TryLoadString(dict, "Category", null));
        // A missing "Show In Screens" defaults to true; the Special and Category fields default to
        // null.
        cardBlueprint.AddDatum("Show In Screens", TFUtils.LoadBool(dict, "Show In Screens", true));

        // Energy Cost Override
        object cost = 0;
        // An override keyed by the blueprint's "Name" datum wins over the row's own Energy Cost.
        // The override value is unboxed as int, so it must hold an int.
        if (!DCGlobals.Settings.Deployment_EnergyCostOverrides.TryGetValue(cardBlueprint.GetDatum<string>("Name"), out cost)) {
            cost = TFUtils.TryLoadInt(dict, "Energy Cost", null);
        }
        // With no override and no Energy Cost in the row, the blueprint gets no Energy Cost datum
        // at all.
        if (cost != null) {
            cardBlueprint.AddDatum("Energy Cost", (int)cost);
        }

        object tier = 0;
        // Tier is read with LoadInt rather than a TryLoad helper and is always added.
        tier = TFUtils.LoadInt(dict, "Tier");
        cardBlueprint.AddDatum("Tier", (int)tier);
    }

    /// <summary>
    /// Hero cards add nothing beyond the shared card data and custom fields.
    /// </summary>
    protected void PopulateHeroCardData( Dictionary<string, object> dict, CBlueprint cardBlueprint )
    {
    }

    protected void PopulateAirdropCardData( Dictionary<string, object> dict, CBlueprint cardBlueprint )
    {
        // Spawn Type defaults to Gadget when it is missing, empty or not a SpawnType name. Parsing
        // ignores case, so "gadget" also matches.
        DCAirdropCardIdentity.SpawnType spawnType = DCAirdropCardIdentity.SpawnType.Gadget;

        string strSpawnType = TFUtils.TryLoadString(dict, "Spawn Type", null);
        if (!String.IsNullOrEmpty(strSpawnType))
        {
            try
            {
                spawnType = (DCAirdropCardIdentity.SpawnType)Enum.Parse(typeof(DCAirdropCardIdentity.SpawnType), strSpawnType, true);
            }
            catch
            {
                Debug.LogWarning("Unknown Airdrop Spawn Type: " + strSpawnType);
            }
        }

        cardBlueprint.AddDatum("Spawn Type", spawnType);
    }

    protected void PopulateTrainCardData( Dictionary<string, object> dict, CBlueprint cardBlueprint)
    {
        // Card Slots is read with LoadInt, unlike the optional fields read through TryLoad
        // helpers.
        cardBlueprint.AddDatum("Card Slots", TFUtils.LoadInt(dict, "Card Slots"));
    }

	protected void PopulateGateCardData( Dictionary<string, object> dict, CBlueprint cardBlueprint)
	{
	    string strBuildingId = TFUtils.LoadString(dict, "Building Name");
		cardBlueprint.AddDatum( "Building Name", strBuildingId );
	}
	
	/// <summary>
	/// Building cards also keep only the shared and custom data.
	/// </summary>
	protected void PopulateBuildingCardData( Dictionary<string, object> dict, CBlueprint cardBlueprint)
	{
	}
    #endregion
}
