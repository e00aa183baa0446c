/*
 * Removes the decorated entity. In editor mode the interaction controller handles it. Otherwise
 * the server is asked to remove the building and the entity is destroyed locally right away.
 */
using UnityEngine;
using FixedMath;

[ValidGameModes(CGameManager.eMode.Battle)]
public class CRemoveDecorator : CGameEntityDecorator {
    public bool playerCanRemove = true;

    public CRemoveDecorator(CGameEntity toDecorate) : base(toDecorate) {
    }

    public override void LoadFromBlueprint(CBlueprint bp) {
        // A missing "Player Can Remove" value defaults to true.
        if ( !bp.TryGetDatum<bool>("Player Can Remove", out playerCanRemove)) {
            playerCanRemove = true;
        }
    }
    
    public void RemoveImmediately() {
        if (DCGameManager.Instance.InEditorMode) {
            DCGameManager.Instance.EntityInteractionController.RemoveEntity(GameEntity);
        }
        else {
            string id = GameEntity.Id;
            Multiplayer.Multiplayer.RemoveBuilding(Singleton<SessionManager>.Instance.theSession, id, (success, data) => {
                if (!success) {
                    Debug.LogError("Server refused to remove " + id + ": " + TFUtils.DebugDictToString(data));
                }
            });
            // Runs without waiting for the reply; a refusal only logs an error.
            GameEntity.DestroyImmediate();
        }
    }
}
