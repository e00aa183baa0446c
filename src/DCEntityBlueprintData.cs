/*
 * Builds the game and view blueprints for one entity row. Populate reads the ID and parser type
 * and picks a matching pair of blueprint parsers. It runs the entity parser, then the view parser,
 * on the same row and keeps each result. Heroes also get resident and resident view parsers whose
 * blueprints are populated but not kept here. The stationary flag passed to the parsers is true
 * for outpost, town, hero and gadget types and false otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityExtension;

public class DCEntityBlueprintData : ILoadableData
{
    public DCEntityBlueprintData()
    {
    }

    public CBlueprint GameEntityBlueprint
    {
        get;
        protected set;
    }

	public CBlueprint ViewEntityBlueprint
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

        ID = TFUtils.LoadString(dict, "ID");
        string parserString = TFUtils.LoadString(dict, "Parser Type" );

        // The flag stays false for combat, nest, trap and enhancer buildings and for unknown
        // types.
        bool isStationary = false;
        BlueprintParser entityBlueprintParser = null;
        BlueprintParser viewBlueprintParser = null;
        BlueprintParser unitResidentBlueprintParser = null;
        BlueprintParser unitResidentViewBlueprintParser = null;

        switch( parserString )
        {
            case "Outpost Building":
                entityBlueprintParser = new BlueprintParserEntityBuildingOutpost(ID);
                // View blueprints take the ID plus "_view", so an ID of "tower" yields
                // "tower_view".
                viewBlueprintParser = new BlueprintParserEntityBuildingOutpostView(ID + "_view");
                isStationary = true;
                break;
                
            case "Town Building":
                entityBlueprintParser = new BlueprintParserEntityBuildingTown(ID);
                viewBlueprintParser = new BlueprintParserEntityBuildingTownView(ID + "_view");
                isStationary = true;
                break;
                
            case "Combat Building":
                entityBlueprintParser = new BlueprintParserEntityBuildingCombat(ID);
                viewBlueprintParser = new BlueprintParserEntityBuildingCombatView(ID + "_view");
                break;
                
            case "Nest Building":
                entityBlueprintParser = new BlueprintParserEntityBuildingNest(ID);
                viewBlueprintParser = new BlueprintParserEntityBuildingNestView(ID + "_view");
                break;
                
            case "Trap Building":
                entityBlueprintParser = new BlueprintParserEntityBuildingTrap(ID);
                viewBlueprintParser = new BlueprintParserEntityBuildingTrapView(ID + "_view");
                break;
                
            case "Enhancer Building":
                entityBlueprintParser = new BlueprintParserEntityBuildingEnhancer(ID);
                viewBlueprintParser = new BlueprintParserEntityBuildingEnhancerView(ID + "_view");
                break;
                
            case "Hero":
                entityBlueprintParser = new BlueprintParserEntityUnit(ID);
                viewBlueprintParser = new BlueprintParserEntityUnitView(ID + "_view");

                // Heroes get two extra blueprints; for example, "hero_a" gives "hero_a_resident"
                // and "hero_a_resident_view".
                unitResidentBlueprintParser = new BlueprintParserEntityUnitResident(ID + "_resident");
                unitResidentViewBlueprintParser = new BlueprintParserEntityUnitResidentView(ID + "_resident_view");

                isStationary = true;
                break;
                
            case "Gadget":
                entityBlueprintParser = new BlueprintParserEntityGadget(ID);
                viewBlueprintParser = new BlueprintParserEntityGadgetView(ID + "_view");
                isStationary = true;
                break;
                
            // An unknown type leaves both blueprints null.
            default:
                Debug.LogWarning( ID + " has unrecognized building blueprint parser type " + parserString );
                break;
        }

        // Each parser fills its own blueprint from the same dict; only the game and view results
        // are stored on this object.
        if( entityBlueprintParser != null )
        {
            entityBlueprintParser.Populate(dict, isStationary);
            this.GameEntityBlueprint = entityBlueprintParser.blueprint;
        }

        if( viewBlueprintParser != null )
        {
            viewBlueprintParser.Populate(dict, isStationary);
            this.ViewEntityBlueprint = viewBlueprintParser.blueprint;
        }

        if( unitResidentBlueprintParser != null )
        {
            // Resident parsers always receive true for stationary, whatever value was set above.
            unitResidentBlueprintParser.Populate(dict, true);
        }

        if( unitResidentViewBlueprintParser != null )
        {
            unitResidentViewBlueprintParser.Populate(dict, true);
        }

    }
    #endregion
}
