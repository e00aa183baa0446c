using UnityEngine;
using System.Collections.Generic;
using System;
using FixedMath;

/// <summary>
/// Load the specified gameState, usually meaning instantiating the appropriate entities, setting up special
/// states, and filling the grid accordingly.  This is generally called basically immediately before the
/// attack begins (after the transition animations)
/// </summary>
public abstract class DCGameStateLoader
{
    /// <summary>
    /// Runs after Load has cleared every entity, so each loader builds the battlefield from an
    /// empty state.
    /// </summary>
    protected abstract void Internal_Load(DCGameState gameState, DCEnvironment environment, Dictionary<string, object> mapLayout);

    /// <summary>
    /// Entity names that are never taken from a saved layout: the player's gate card ID and every
    /// train entity name. Loaders create these separately, so RemoveInferredEntities drops them
    /// from the layout to avoid duplicates.
    /// </summary>
    protected HashSet<string> inferredEntityNames;

    public DCGameStateLoader()
    {
        inferredEntityNames = new HashSet<string>();

        inferredEntityNames.Add(DCGameManager.Instance.Player.GateCardID);

        foreach (string trainEntityName in AITargetFilter.TrainEntityNames)
        {
            inferredEntityNames.Add(trainEntityName);
        }
    }

    public void Load(DCGameState gameState, DCEnvironment environment, Dictionary<string, object> mapLayout)
    {
        // Clears first so that nothing left from an earlier battle survives into the new one.
        gameState.ClearAllEntities();

        Internal_Load(gameState, environment, mapLayout);
    }

    protected void LoadGrid(DCGameState gameState, DCSceneDataModelGrid grid)
    {
        gameState.Grid.Setup(grid.width, grid.length);
    }

    protected void LoadMapLayout(DCGameState gameState, Dictionary<string, object> mapLayout, bool invertTeamFlags)
    {
        // This clears every entity again. Anything a loader creates before this call is lost, so
        // the train, gate and enhancers must always be added after the map layout is loaded.
        gameState.ClearAllEntities();

        if (mapLayout != null)
        {
            // A mismatched version only raises an assertion; loading still goes on with the data
            // as it is.
            int mapVersion = TFUtils.LoadInt(mapLayout, "version");
            Debug.Assert(mapVersion == 21, string.Format("Map is out of date.  Version is {0}, current is {1}", mapVersion, 21));

            List<object> buildings = null;
            // The layout must contain "buildings". The indexer throws if the key is missing, even
            // before the null checks on individual entries.
            Type objType = mapLayout["buildings"].GetType();

            if (objType.IsArray)
            {
                //Array handling is a bit complicated.  We end up with primitive arrays like Dictionary<string, object>[].
                //To benefit from TFUtils type conversion, we need to convert them to List<Dictionary<string, object>>.
                //This seems to be the only path to sane array handling that we can use that doesn't require a
                //massive rewrite of the parsing library (which uses it's own array type conditions).
                //Unity's type conversion doesn't seem to be working well here for whatever reason, and there doesn't
                //seem to be a more generic way to handle this appropriately and generically through Unity.
                //Honestly, I would guess that it's not well tested behavior...heh
                buildings = new List<object>((object[])mapLayout["buildings"]);
            }
            else
            {
                buildings = TFUtils.LoadList<object>(mapLayout, "buildings");
            }

            // Each entry is cast to Dictionary<string, object>, so any other element type throws
            // an InvalidCastException here.
            foreach (Dictionary<string, object> building in buildings)
            {
                String entity_name = TFUtils.LoadString(building, "entity_name");

                // The gate override applies only when the setting is non-empty and the player owns
                // that card. The saved gate is then swapped for the first entity that card spawns.
                // If the card has no spawn infos, the saved name is kept.
                if (!string.IsNullOrEmpty(DCGlobals.Settings.Active_Gate_Override))
                {
                    if (entity_name.Contains("bldg_gate"))
                    {
                        DCCardIdentity gateIden;

                        if (DCGameManager.Instance.Player.Inventory.TryGetId(DCGlobals.Settings.Active_Gate_Override, out gateIden))
                        {
                            DCCardIdentity.SpawnEntityInfo[] spawnInfos = gateIden.GetSpawnInfos();
                            if (spawnInfos != null && spawnInfos.Length > 0)
                            {
                                entity_name = spawnInfos[0].name;
                            }
                        }
                    }
                }

                // Column and row may be absent. Without both, the building goes to the origin
                // further down.
                int? column = TFUtils.TryLoadInt(building, "column");
                int? row = TFUtils.TryLoadInt(building, "row");
                int team_mask = 24;
                // The saved upgrade level is the fallback. In editor mode it is always used. For a
                // normal load, the player's own card level replaces it when the player owns
                // "card_" + entity_name. For inverted (replay) loads the saved level is kept.
                int upgrade_level = TFUtils.LoadInt(building, "current_upgrade_level");

                // Special case for map editor "Play This Map" mode, do not override the building's upgrade level.
                if (DCGameManager.Instance.InEditorMode)
                {
                    // intentionally blank, do not set upgrade_level.
                }
                else if (!invertTeamFlags)
                {
                    // Sync the upgrade level on the player.
                    string card_name = "card_" + entity_name;
                    DCCardIdentity cardIdentity;
                    if (DCGameManager.Instance.Player.Inventory.TryGetId(card_name, out cardIdentity))
                    {
                        upgrade_level = cardIdentity.Level;
                    }
                } 
                else
                {
                    //intentionally blank
                }

                // Inverting here happens before creation, so the entity is spawned with the
                // swapped team mask from the start.
                if (invertTeamFlags)
                {
                    DCGlobals.InvertTeamFlag(ref team_mask);
                }

                CGameEntity entity = null;

                // Both coordinates must be present and non-negative before the uint casts.
                // Negative values would otherwise wrap to huge tile indices.
                if (column.HasValue && column.Value >= 0 &&
                    row.HasValue && row.Value >= 0)
                {
                    DCGridTile tile = gameState.Grid.TryGetTile((uint)column.Value, (uint)row.Value);
                    Debug.Assert(tile != null, "Bad map data? Couldn't place the building footprint on the grid! row: " + row + " col: " + column);

                    entity = gameState.CreateNewEntity(team_mask, entity_name, tile.Center, FixQuaternion.identity, upgrade_level);

                    DCBuildingDecorator building_decorator;
                    if (entity.TryLookupDecorator(out building_decorator))
                    {
                        // The decorator's tile is set before the footprint is written to the grid,
                        // so both agree on the building's root tile.
                        building_decorator.UpdateTilePosition(tile);

                        gameState.Grid.SetTilesInAreaEmpty(tile, building_decorator.Footprint, false, false);
                    }
                    else
                    {
                        Debug.LogError("A building entity requires the building decorator. '" + entity.EntityName +"' does not have the building decorator.");
                    }

                    // If the building has a pathing collider, then remove it so monsters can walk over the building.
                    DCPathingObstacleDecorator pathingDecorator;
                    if (entity.TryLookupDecorator( out pathingDecorator ))
                    {
                        pathingDecorator.UpdateWalkabilityTo(true);
                    }
                }
                else
                {
                    // The training field doesn't have a column or row to be placed at, spawn it at the origin.
                    entity = gameState.CreateNewEntity(team_mask, entity_name, FixVector3.zero, FixQuaternion.identity, upgrade_level);
                }

                // A present but empty defender name clears the slot. A missing key leaves the slot
                // as the entity was created.
                if (building.ContainsKey("defender_card_name"))
                {
                    string card_name = TFUtils.LoadString(building, "defender_card_name");

                    // Any entry with a defender key must carry a DCDefenderSlotDecorator.
                    DCDefenderSlotDecorator slot_decorator = entity.LookupDecorator<DCDefenderSlotDecorator>();

                    if (!string.IsNullOrEmpty(card_name))
                    {
                        // A card that is not a DCHeroCardIdentity becomes null through "as", which
                        // also leaves the slot empty.
                        DCHeroCardIdentity hero_card = DCGameManager.Instance.Player.Inventory.GetId(card_name) as DCHeroCardIdentity;

                        slot_decorator.SetActiveHeroCard(hero_card, false);
                    }
                    else
                    {
                        slot_decorator.SetActiveHeroCard(null, false);
                    }
                }
            }
        }
    }

    protected void LoadBlockers(DCGameState gameState, DCSceneDataModelBlocker[] blockers)
    {
        List<DCSceneDataModelBlocker> building_blockers = new List<DCSceneDataModelBlocker>();
        List<FixBounds> line_of_sight_blockers = new List<FixBounds>();
        List<DCSceneDataModelBlocker> nest_blockers = new List<DCSceneDataModelBlocker>();
        List<DCTarPit> tar_pits = new List<DCTarPit>();

        // One blocker can land in several lists at once, for example when it both blocks placement
        // and carries a nest decorator.
        for (int i = 0; i < blockers.Length; i++)
        {
            DCSceneDataModelBlocker blocker = blockers[i];

            if (blocker.blockBuildingPlacement)
            {
                building_blockers.Add(blocker);
            }

            if (blocker.blockLineOfSight)
            {
                line_of_sight_blockers.Add(blocker.LineOfSightBounds);
            }

            if (blocker.HasDecorator<DCSceneDataModelBlockerNest>())
            {
                nest_blockers.Add(blocker);
            }
            
            DCSceneDataModelBlockerTar blockerTar = blocker.GetDecorator<DCSceneDataModelBlockerTar>();
            if (blockerTar != null)
            {
                tar_pits.Add(new DCTarPit(blockerTar));
            }
        }

        // All grid changes are applied in batches after the scan, one call for each kind of
        // blocker.
        gameState.Grid.SetTilesInBlockers(building_blockers.ToArray(), false);
        gameState.LineOfSightBlockers = line_of_sight_blockers.ToArray();
        gameState.Grid.AddFlagsToTilesInBlockers(nest_blockers.ToArray(), DCGridTile.TileFlags.Restrict_Nest);
        gameState.TarPits = tar_pits.ToArray();
    }

    /// <summary>
    /// Only buildings whose category is not None are returned. They are ordered by column first,
    /// then by row, so (2,9) comes before (3,0). This fixed order makes callers such as InitGate
    /// pick the same building every time.
    /// </summary>
    protected List<CGameEntity> GetSortedBuildingEntities(DCGameState gameState)
    {
        List<CGameEntity> buildings = new List<CGameEntity>();

        foreach (CGameEntity entity in gameState.GetEntitiesWithDecorator<DCBuildingDecorator>())
        {
            DCBuildingDecorator component = entity.LookupDecorator<DCBuildingDecorator>();

            if (component.category == DCBuildingCategory.None)
            {
                continue;
            }

            buildings.Add(entity);
        }

        // Sort on a row/column basis.
        buildings.Sort((CGameEntity p1, CGameEntity p2) =>
        {
            DCBuildingDecorator b1 = p1.LookupDecorator<DCBuildingDecorator>();
            DCBuildingDecorator b2 = p2.LookupDecorator<DCBuildingDecorator>();
            int sort = b1.RootTile.Column.CompareTo(b2.RootTile.Column);
            if (sort == 0)
            {
                sort = b1.RootTile.Row.CompareTo(b2.RootTile.Row);
            }
            return sort;
        });

        return buildings;
    }

    /// <summary>
    /// This changes the caller's dictionary in place. Afterwards "buildings" is always a
    /// List&lt;object&gt; that holds every entry whose name is not inferred.
    /// </summary>
    protected void RemoveInferredEntities(Dictionary<string, object> mapLayout)
    {
        if (mapLayout != null)
        {
            List<object> buildings = null;
            Type objType = mapLayout["buildings"].GetType();

            if (objType.IsArray)
            {
                //Array handling is a bit complicated.  We end up with primitive arrays like Dictionary<string, object>[].
                //To benefit from TFUtils type conversion, we need to convert them to List<Dictionary<string, object>>.
                //This seems to be the only path to sane array handling that we can use that doesn't require a
                //massive rewrite of the parsing library (which uses it's own array type conditions).
                //Unity's type conversion doesn't seem to be working well here for whatever reason, and there doesn't
                //seem to be a more generic way to handle this appropriately and generically through Unity.
                //Honestly, I would guess that it's not well tested behavior...heh
                buildings = new List<object>((object[])mapLayout["buildings"]);
            }
            else
            {
                buildings = TFUtils.LoadList<object>(mapLayout, "buildings");
            }

            List<object> strippedBuildings = new List<object>();

            foreach (Dictionary<string, object> building in buildings)
            {
                string entity_name = TFUtils.LoadString(building, "entity_name");

                if (!inferredEntityNames.Contains(entity_name))
                {
                    strippedBuildings.Add(building);
                }
            }

            // TFUtils returns the references to the child collections that it parses, so we can safely change
            // the object in the dictionary here and not worry about the read-only nature of TFUtils methods.
            mapLayout.Remove("buildings");
            // Remove followed by Add replaces the value whether it was an array or a list.
            mapLayout.Add("buildings", strippedBuildings);
        }
    }

    /// <summary>
    /// Only entities flagged Friendly are passed to InvertTeamFlag.
    /// </summary>
    protected void InvertTeamFlags(CGameState gameState)
    {
        List<CGameEntity> entities = gameState.GetEntitiesWithFlags(CGameEntity.EntityFlags.Friendly);

        foreach (CGameEntity entity in entities)
        {
            DCGlobals.InvertTeamFlag(entity);
        }
    }

    /// <summary>
    /// Moves the first gate, in sorted order, to the scene's gate position and returns true. If
    /// there is no gate it returns false, and logs an error only when showGateNotFound is set.
    /// </summary>
    protected bool InitGate(DCGameState gameState, DCSceneDataModelEntity gateSceneData, bool showGateNotFound=true)
    {
        CGameEntity gate = null;

        foreach (CGameEntity building in GetSortedBuildingEntities(gameState))
        {
            if (DCBuildingCategoryUtil.GetFromEntity(building) == DCBuildingCategory.Gate)
            {
                gate = building;
                break;
            }
        }

        if (gate != null)
        {
            FixVector3 position = gateSceneData.position;
            FixQuaternion rotation = gateSceneData.rotation;

            DCBuildingDecorator building_decorator;
            if (gate.TryLookupDecorator(out building_decorator))
            {
                // Buildings are moved through their decorator, which takes care of their tile
                // position. Other entities are simply warped.
                building_decorator.InvalidateTilePositionWarpTo(position, rotation);
            }
            else
            {
                gate.Warp(position, rotation);
            }

            // An existing gate is tracked by entity name and has no card. CreateGate sets the
            // reverse, so only one of the two is set at a time.
            DCGameManager.Instance.GameState.GateEntityName = gate.EntityName;
            DCGameManager.Instance.GameState.GateCard = null;

            return true;
        }

        if (showGateNotFound)
        {
            Debug.LogError("No gate found.");
        }

        return false;
    }

    /// <summary>
    /// Writes the card's first spawn name into the gate scene data itself, so the same object keeps
    /// the new name after this call. The old name is captured first and used for the lookup.
    /// </summary>
    protected void CreateGate(DCGameState gameState, DCSceneDataModelEntity gate, int gateLevel, string gateID, bool isFriendly)
    {
        string gateName = gate.name;
        DCGateCardIdentity gateCardIdentity = DCGameManager.Instance.Player.Inventory.GetId<DCGateCardIdentity>(gateID);

        gate.name = gateCardIdentity.GetSpawnInfos()[0].name;

        // Add the gate to the current game.
        List<CGameEntity> gates = gameState.GetEntitiesNamed(gateName);

        // A gate is added only when no entity has the scene's original gate name. Otherwise the
        // state is left untouched.
        if (gates.Count == 0)
        {
            Debug.LogWarning("Adding a Level " + gateLevel + " gate here!");

            CGameEntity entity = CreateEntityFromSceneDataModel(gameState, gate, gateLevel);

            // An enemy gate loses Friendly and gains Enemy, so it never carries both flags.
            if (!isFriendly)
            {
                entity.Flags |= CGameEntity.EntityFlags.Enemy;
                entity.Flags &= ~CGameEntity.EntityFlags.Friendly;
            }

            DCGameManager.Instance.GameState.GateEntityName = null;
            DCGameManager.Instance.GameState.GateCard = gateCardIdentity;
        }
    }

    protected void AddEnhancers(DCGameState gameState, GroupedEnhancerModels[] enhancers, bool isFriendly)
    {
        for (int i = 0; i < enhancers.Length; i++)
        {
            // Each enhancer is spawned at its own model's level, and its trigger radius is then
            // taken from the enhancer model.
            CGameEntity entity = CreateEntityFromSceneDataModel(gameState, enhancers[i].entityModel, enhancers[i].entityModel.level);
            DCTriggerRadiusDecorator trigger = entity.LookupDecorator<DCTriggerRadiusDecorator>();
            trigger.Radius = enhancers[i].enhancerModel.radius;

            // For an enemy side, Friendly is swapped for Enemy, as with gates.
            if (!isFriendly)
            {
                entity.Flags |= CGameEntity.EntityFlags.Enemy;
                entity.Flags &= ~CGameEntity.EntityFlags.Friendly;
            }
        }
    }
    protected bool IsInferredEntity(string entity_name)
    {
        return inferredEntityNames.Contains(entity_name);
    }

    private CGameEntity CreateEntityFromSceneDataModel(DCGameState gameState, DCSceneDataModelEntity entityModel, int overrideLevel)
    {
        CGameEntity entity = gameState.AddBuildingToGameState(entityModel.name, overrideLevel, entityModel.position, entityModel.rotation);
        return entity;
    }
}

public class DCOutpostGameStateLoader : DCGameStateLoader
{
    public DCOutpostGameStateLoader() : base() { }

    protected override void Internal_Load(DCGameState gameState, DCEnvironment environment, Dictionary<string, object> mapLayout)
    {
        // Outposts expect AttackSceneData or one of its subtypes. Any other data type throws at
        // this cast.
        AttackSceneData data = (AttackSceneData)environment.Data;

        if (mapLayout != null)
        {
            // Inferred entities are stripped before the layout is loaded, so the gate and train in
            // saved data are not created twice.
            RemoveInferredEntities(mapLayout);
        }

        LoadGrid(gameState, data.grid);
        LoadBlockers(gameState, data.blockers);

        if (mapLayout != null)
        {
            LoadMapLayout(gameState, mapLayout, false);
        }

        int gateLevel = DCGameManager.Instance.Player.PlayerLevelDataManager.CurrentPlayerXPData.GateLevel;

        // A layout without a gate gets the player's gate, at the level the player's XP gives it.
        if (!InitGate(gameState, data.gate, false))
        {
            CreateGate(gameState, data.gate, gateLevel, DCGameManager.Instance.Player.GateCardID, true);
        }
        AddEnhancers(gameState, data.enhancers, true);

        // Only town attacks add the train and the town buildings, and they do so after the map
        // layout so that the clear does not remove them.
        if (environment.Data is AttackTownSceneData)
        {
            AttackTownSceneData attackSceneData = (AttackTownSceneData)environment.Data;
            DCLoadout activeLoadout = DCGameManager.Instance.Player.LoadoutManager.ActiveLoadout;

            gameState.SetupFriendlyTrain(activeLoadout, false);
            attackSceneData.townSceneData.AddTownBuildings(gameState);
        }
    }
}

public class DCReplayGameStateLoader : DCGameStateLoader
{
    public DCReplayGameStateLoader() : base() { }

    protected override void Internal_Load(DCGameState gameState, DCEnvironment environment, Dictionary<string, object> mapLayout)
    {
        AttackSceneData data = (AttackSceneData)environment.Data;
        DCReplayMode replayMode = (DCReplayMode)DCGameManager.Instance.GameModeManager.CurrentGameMode;
        DCLoadout loadout = replayMode.CachedReplayData.loadout;

        // Replays load the layout with teams inverted. The saved base becomes the enemy, and the
        // enhancers are added as enemies to match.
        RemoveInferredEntities(mapLayout);
        LoadGrid(gameState, data.grid);
        LoadBlockers(gameState, data.blockers);

        LoadMapLayout(gameState, mapLayout, true);

        // Setup the player's train.
        gameState.SetupFriendlyTrain(loadout, true);
        InitGate(gameState, data.gate);
        AddEnhancers(gameState, data.enhancers, false);
    }
}

public class DCSimpleGameStateLoader : DCGameStateLoader
{
    public DCSimpleGameStateLoader() : base() { }

    /// <summary>
    /// This loader reads no map layout. The gate is always created from the player's gate card
    /// instead of being found among the loaded buildings.
    /// </summary>
    protected override void Internal_Load(DCGameState gameState, DCEnvironment environment, Dictionary<string, object> mapLayout)
    {
        DCLoadout activeLoadout = DCGameManager.Instance.Player.LoadoutManager.ActiveLoadout;
        AttackSceneData data = (AttackSceneData)environment.Data;

        LoadGrid(gameState, data.grid);
        LoadBlockers(gameState, data.blockers);

        gameState.SetupFriendlyTrain(activeLoadout, true);

        CreateGate(gameState, data.gate, data.gate.level, DCGameManager.Instance.Player.GateCardID, true);
        AddEnhancers(gameState, data.enhancers, true);
    }

}

public class DCTownGameStateLoader : DCGameStateLoader
{
    public DCTownGameStateLoader() : base() { }

    protected override void Internal_Load(DCGameState gameState, DCEnvironment environment, Dictionary<string, object> mapLayout)
    {
        // Town loads take blockers and buildings from TownSceneData. No map layout is loaded here,
        // so nothing clears the train added below.
        RemoveInferredEntities(mapLayout);
        DCLoadout activeLoadout = DCGameManager.Instance.Player.LoadoutManager.ActiveLoadout;
        TownSceneData data = (TownSceneData)environment.Data;

        LoadBlockers(gameState, data.blockers);

        gameState.SetupFriendlyTrain(activeLoadout, false);

        data.AddTownBuildings(gameState);
    }
}
