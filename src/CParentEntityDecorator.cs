/*
 * Keeps at most one child entity attached to the decorated entity at the parent's position plus an
 * offset. The constructor subscribes to the parent's position and destroy events.
 * CreateChildEntity replaces any existing child, and a combat decorator on the child is redirected
 * to the parent. When the parent is destroyed, the handlers unsubscribe and the child is destroyed
 * with it.
 */
using UnityEngine;
using FixedMath;

[ValidGameModes(CGameManager.eMode.Battle)]
public class CParentEntityDecorator : CGameEntityDecorator {
    protected CGameEntity child;
    private FixVector3 _childPositionOffset;

    public CParentEntityDecorator(CGameEntity toDecorate) : base(toDecorate) {
        GameEntity.onPositionUpdated += HandleParentPositionUpdated;
        GameEntity.onDestroyed += HandleParentDestroyed;
    }

    public CGameEntity Child {
        get { return child; }
    }

    public FixVector3 ChildPositionOffset {
        get {
            return _childPositionOffset;
        }
        set {
            _childPositionOffset = value;

            // Repositions at once so a new offset takes effect without waiting for the parent to
            // move.
            HandleParentPositionUpdated(GameEntity.Position);
        }
    }

    public override void LoadFromBlueprint(CBlueprint bp) {
    }

    public override void OnDecoratorsLoadedFromBlueprint() {
    }

    public override void ManagedUpdate() {
    }

    public void CreateChildEntity(int flags, string entityName, int upgradeLevel) {
        DestroyChildEntity();

        child = Singleton<CGameManager>.Instance.GameState.CreateNewEntity(flags, entityName, GameEntity.Position,
                                                                FixQuaternion.identity, upgradeLevel);
        // Parent at (3,0,5) with zero offset puts the child at (3,0,5).
        ChildPositionOffset = FixVector3.zero;

        DCCombatDecorator childCombat;
        if (child.TryLookupDecorator<DCCombatDecorator>(out childCombat)) {
            childCombat.redirectEntity = GameEntity;
        }
    }

    public void DestroyChildEntity() {
        if (child != null) {
            child.Destroy();
            // Cleared so position updates skip it and a repeated call does nothing.
            child = null;
        }
    }

    protected void HandleParentPositionUpdated(FixVector3 position) {
        if (child != null) {
            child.Position = position + ChildPositionOffset;
        }
    }

    protected void HandleParentDestroyed(string id, bool immediate) {
        GameEntity.onPositionUpdated -= HandleParentPositionUpdated;
        GameEntity.onDestroyed -= HandleParentDestroyed;

        DestroyChildEntity();
    }
}
