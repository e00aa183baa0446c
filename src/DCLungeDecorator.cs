/*
 * Carries an entity through a lunge from idle to windup to traveling to attacking and back to
 * idle. SetupLunge works only in idle; it builds a three-point arc whose middle point is raised
 * above the midpoint, and computes the arc time. UpdateLungeState then advances one step per call.
 * Traveling and attacking both move the entity along the arc, and attacking deals the damage once
 * when it is entered. Events report takeoff, damage dealt and landing. When the combat decorator's
 * isDieOnAttack is set, the entity is destroyed as traveling ends and no landing event is raised.
 */
using CitiesEngine;
using FixedMath;
using CitiesEngine.Compilers;
using CitiesEngine.Animators;
using System;
using System.Collections.Generic;
using CitiesEngine.Engine;

[ValidGameModes()]
public class DCLungeDecorator : CGameEntityDecorator
{
    /// <summary>
    /// Scales traveling's length: with 0.8, traveling lasts 80% of arcTime, or 120% when the entity
    /// dies after the lunge.
    /// </summary>
    protected static readonly Fix64 Normalized_Attacking_Time = (Fix64)0.8f;

    public FixedMinMaxRangeAttribute lungeRange;
    public FixedMinMaxRangeAttribute lungeHeight;
    public Fix64 speed;
    /// <summary>
    /// Multiplies the upgrade "Damage" value; it is One when the blueprint has no "Lunge Dmg
    /// Bonus".
    /// </summary>
    public Fix64 dmgMultiplier;
    /// <summary>
    /// Null while no lunge is pending; otherwise [0] is the start, [1] the raised control point and
    /// [2] the landing point.
    /// </summary>
    public FixVector3[] path;
    protected Fix64 arcTime;
    /// <summary>
    /// Advanced only by UpdatePositionOnArc, so it runs across both traveling and attacking and is
    /// reset only by SetupLunge.
    /// </summary>
    protected Fix64 arcElapsedTime;
    /// <summary>
    /// Shared by windup, traveling and attacking; each resets it on entry.
    /// </summary>
    protected Fix64 tempTimer;
    private CGameEntity _target;

    public event System.Action<CGameEntity> onLungeDamageDealt;
    public event System.Action onLungeLanded;
    public event System.Action onLungeTakeoff;

    private LungeStateId _currentStateId;
    private Dictionary<LungeStateId, LungeState> states;
    private Dictionary<LungeStateId, LungeStateId> transitionMap;
    /// <summary>
    /// Copied from the combat decorator once loading is done; it decides traveling's length and
    /// whether the entity is destroyed at the end of traveling.
    /// </summary>
    private bool mIsDieAfterLunge;

    public DCLungeDecorator(
        CGameEntity toDecorate
    ) : base(toDecorate) {
        GameEntity.onDestroyed += HandleEntityDestroyed;
        GameEntity.onUpgradeCompleted += HandleUpgradeCompleted;
    }

    public CGameEntity Target {
        get {
            return _target;
        }
    }

    public LungeStateId CurrentStateId {
        get {
            return _currentStateId;
        }
    }

    public override void LoadFromBlueprint(CBlueprint bp)
    {
        lungeRange = new FixedMinMaxRangeAttribute();
        lungeRange.max = bp.GetDatum<Fix64>("Lunge Range Max");
        lungeRange.min = bp.GetDatum<Fix64>("Lunge Range Min");
        lungeHeight = new FixedMinMaxRangeAttribute();
        lungeHeight.max = bp.GetDatum<Fix64>("Lunge Height Max");
        lungeHeight.min = bp.GetDatum<Fix64>("Lunge Height Min");
        speed = bp.GetDatum<Fix64>("Lunge Speed");
        if (bp.DatumExists("Lunge Dmg Bonus"))
            dmgMultiplier = bp.GetDatum<Fix64>("Lunge Dmg Bonus");
        else
            dmgMultiplier = Fix64.One;

        states = new Dictionary<LungeStateId, LungeState>() {
            {LungeStateId.Idle, new IdleState(this, bp)},
            {LungeStateId.Windup, new WindupState(this, bp)},
            {LungeStateId.Traveling, new TravelingState(this, bp)},
            {LungeStateId.Attacking, new AttackingState(this, bp)}
        };
        transitionMap = new Dictionary<LungeStateId, LungeStateId>() {
            {LungeStateId.Idle, LungeStateId.Windup},
            {LungeStateId.Windup, LungeStateId.Traveling},
            {LungeStateId.Traveling, LungeStateId.Attacking},
            {LungeStateId.Attacking, LungeStateId.Idle}
        };
        _currentStateId = LungeStateId.Idle;
        states[_currentStateId].OnStateEnter();
    }

    public override void OnDecoratorsLoadedFromBlueprint()
    {
        DCCombatDecorator att = GameEntity.GetDecorator<DCCombatDecorator>();
        // GetDecorator is used here rather than TryGetDecorator, so this entity is expected to
        // carry a DCCombatDecorator.
        mIsDieAfterLunge = att.isDieOnAttack;
    }

    public bool InLungeRange(FixVector3 targetPos)
    {
        Fix64 distanceToLand = FixVector3.Distance(GameEntity.Position, targetPos);
        // Both ends are inclusive, and unlike the dash check the distance is not floored.
        return distanceToLand <= lungeRange.max && distanceToLand >= lungeRange.min;
    }

    public bool SetupLunge(FixVector3 lungePos, CGameEntity dmgTarget)
    {
        // Outside idle this returns false and leaves the current path untouched.
        if (this.CurrentStateId == LungeStateId.Idle)
        {
            Fix64 normalizedDistToLand = FixMathUtil.Normalize(FixVector3.Distance(GameEntity.Position, lungePos), lungeRange.min, lungeRange.max);
            // The distance is normalized over lungeRange and then unnormalized over lungeHeight to
            // get the height added above the midpoint.
            Fix64 arcHeight = FixMathUtil.Unnormalize(normalizedDistToLand, lungeHeight.min, lungeHeight.max);
            path = new FixVector3[]{
                GameEntity.Position,
                FixMathUtil.CalculateMidpoint(GameEntity.Position, lungePos) + (FixVector3.up * arcHeight),
                lungePos
            };
            _target = dmgTarget;
            arcTime = FixMathUtil.CalculateTimeOverDistance(path, speed);
            // Restarting at zero lets attacking compute how much of the arc is left.
            arcElapsedTime = Fix64.Zero;
            return true;
        }
        return false;
    }

    public void UpdateLungeState()
    {
        LungeState state = states[_currentStateId];
        LungeState.TransitionEvent transition = state.OnStateUpdate();
        // Other results keep the current state; at most one transition happens per call.
        if (transition == LungeState.TransitionEvent.Success)
        {
            state.OnStateExit();
            _currentStateId = transitionMap[_currentStateId];
            state = states[_currentStateId];
            state.OnStateEnter();
        }
    }

    protected virtual void HandleUpgradeCompleted(int newLevel)
    {
        // The multiplier changes only when the upgrade data holds a value for the new level.
        if (DCGameManager.Instance.UpgradeManager.ValueExists(GameEntity.EntityName, "Lunge Dmg Bonus", newLevel))
            dmgMultiplier = DCGameManager.Instance.UpgradeManager.GetValue<Fix64>(GameEntity.EntityName, "Lunge Dmg Bonus", newLevel);
    }

    protected virtual void HandleEntityDestroyed(
        string id,
        bool immediate
    ) {
        GameEntity.onDestroyed -= HandleEntityDestroyed;
        GameEntity.onUpgradeCompleted -= HandleUpgradeCompleted;
    }

    protected void UpdatePositionOnArc()
    {
        arcElapsedTime = arcElapsedTime + DCGameManager.Instance.Simulation.Timestep;
        // A zero arcTime yields One, which places the entity at the landing point at once.
        Fix64 normElapsedTime = arcTime > Fix64.Zero ? FixMathUtil.Normalize(arcElapsedTime, Fix64.Zero, arcTime) : Fix64.One;
        // path[1] acts as the control point, so the curve bends toward it rather than passing
        // through it.
        FixVector3 pos = FixMathUtil.QuadraticCurveLerp(path[0], path[1], path[2], normElapsedTime);
        GameEntity.Position = pos;
    }

    protected void UpdateLookTowardsTarget()
    {
        DCLookTargetDecorator lookTarget;
        if (GameEntity.TryLookupDecorator<DCLookTargetDecorator>(out lookTarget) &&
            Target != null
        ) {
            lookTarget.SetLookTarget(Target.Position);
            lookTarget.UpdateLook();
        }
    }

    public enum LungeStateId
    {
        Idle,
        Windup,
        Traveling,
        Attacking
    }

    protected abstract class LungeState
    {
        protected DCLungeDecorator decorator;
        public LungeState(
            DCLungeDecorator decorator,
            CBlueprint bp
        ) {
            this.decorator = decorator;
        }

        public enum TransitionEvent
        {
            Success,
            Running
        }

        public abstract void OnStateEnter();
        public abstract TransitionEvent OnStateUpdate();
        public abstract void OnStateExit();
    }

    protected class IdleState : LungeState
    {
        public IdleState(
            DCLungeDecorator decorator,
            CBlueprint bp
        ) : base(decorator, bp) { }

        public override void OnStateEnter()
        { }

        public override TransitionEvent OnStateUpdate()
        {
            return decorator.path == null ? TransitionEvent.Running : TransitionEvent.Success;
        }

        public override void OnStateExit() { }
    }

    protected class WindupState : LungeState
    {
        private static readonly AnimatorHash AnimHash_LungeIn = new AnimatorHash("lunge_in");
        private static readonly Fix64 LungeIn_ExtendPercent = (Fix64)1.0f;

        protected Fix64 windupTime;

        public WindupState(
            DCLungeDecorator decorator,
            CBlueprint bp
        ) : base(decorator, bp) {
            windupTime = bp.GetDatum<Fix64>("Lunge Windup Time");
        }

        public override void OnStateEnter()
        {
            decorator.tempTimer = Fix64.Zero;

            // With an extend percent of 1.0, the animation is forced to twice windupTime, for
            // example 1.0 for a windup of 0.5, while the state itself lasts only windupTime.
            Fix64 extendTime = windupTime + (windupTime * LungeIn_ExtendPercent);
            CAnimationTriggerHelper.ForceAnimationLength(
                decorator.GameEntity,
                AnimHash_LungeIn,
                (float)extendTime
            );
            CAnimationTriggerHelper.Trigger(
                decorator.GameEntity,
                AnimHash_LungeIn
            );
        }

        public override TransitionEvent OnStateUpdate()
        {
            // The timer is checked before it is increased, so success is reported one update after
            // the timer reaches windupTime.
            TransitionEvent transition = decorator.tempTimer >= windupTime ? TransitionEvent.Success : TransitionEvent.Running;
            decorator.tempTimer = decorator.tempTimer + DCGameManager.Instance.Simulation.Timestep;
            decorator.UpdateLookTowardsTarget();
            return transition;
        }

        public override void OnStateExit() { }
    }

    protected class TravelingState : LungeState
    {
        protected Fix64 travelTime;

        public TravelingState(
            DCLungeDecorator decorator,
            CBlueprint bp
        ) : base(decorator, bp) { }

        public override void OnStateEnter()
        {
            if (!decorator.mIsDieAfterLunge)
            {
                // With arcTime 2, traveling lasts 2 - 2 × 0.2 = 1.6.
                travelTime = decorator.arcTime - (decorator.arcTime * ((Fix64.One - DCLungeDecorator.Normalized_Attacking_Time)));
            }
            else
            {
                // With arcTime 2, traveling lasts 2 + 2 × 0.2 = 2.4, so the entity reaches the end
                // of the arc before it is destroyed.
                travelTime = decorator.arcTime + (decorator.arcTime * ((Fix64.One - DCLungeDecorator.Normalized_Attacking_Time)));
            }
            decorator.tempTimer = Fix64.Zero;
            if (decorator.onLungeTakeoff != null)
                decorator.onLungeTakeoff();
        }

        public override TransitionEvent OnStateUpdate()
        {
            // Unlike windup, the timer is increased before the check, so success comes on the same
            // update that reaches travelTime.
            decorator.tempTimer = decorator.tempTimer + DCGameManager.Instance.Simulation.Timestep;
            TransitionEvent transition = decorator.tempTimer >= travelTime ? TransitionEvent.Success : TransitionEvent.Running;
            decorator.UpdatePositionOnArc();
            decorator.UpdateLookTowardsTarget();
            return transition;
        }

        public override void OnStateExit()
        {
            if (decorator.mIsDieAfterLunge)
            {
                // After this, attacking sees Destroyed: it skips damage and animation, then
                // returns success at once.
                decorator.GameEntity.Destroy();
                return;
            }
        }
    }

    protected class AttackingState : LungeState
    {
        private static readonly AnimatorHash AnimHash_LungeOut = new AnimatorHash("lunge_out");
        private static readonly Fix64 LungeOut_Length = (Fix64)0.6f;

        protected Fix64 attackTime;

        public AttackingState(
            DCLungeDecorator decorator,
            CBlueprint bp
        ) : base(decorator, bp) { }

        public override void OnStateEnter()
        {
            if (decorator.GameEntity.Destroyed)
                return;
            // tempTimer and arcElapsedTime both grow by one timestep per traveling update from
            // zero. With arcTime 2 and travelTime 1.6, about 0.4 of the arc is left, so attackTime
            // becomes 0.6.
            Fix64 durGap = decorator.arcTime - decorator.arcElapsedTime;
            attackTime = FixMathUtil.Max(LungeOut_Length, durGap);
            decorator.tempTimer = Fix64.Zero;

            CGameEntity dmgTarget = decorator._target;

            if (dmgTarget != null)
            {
                Fix64 damage = DCGameManager.Instance.UpgradeManager.GetValue<Fix64>(decorator.GameEntity.EntityName, "Damage", decorator.GameEntity.CurrentUpgradeLevel);
                damage = damage * decorator.dmgMultiplier;
                DCHealthDecorator dmgHealthDecorator;
                // Damage is applied only when it is positive and the target has a health
                // decorator, and the damage event is raised only in that case.
                if (damage > Fix64.Zero && dmgTarget.TryLookupDecorator<DCHealthDecorator>(out dmgHealthDecorator))
                {
                    dmgHealthDecorator.AddDamage(decorator.GameEntity.Id, damage);
                    if (decorator.onLungeDamageDealt != null)
                        decorator.onLungeDamageDealt(dmgTarget);
                }
            }

            CAnimationTriggerHelper.ForceAnimationLength(
                decorator.GameEntity,
                AnimHash_LungeOut,
                (float)attackTime
            );
            CAnimationTriggerHelper.Trigger(
                decorator.GameEntity,
                AnimHash_LungeOut
            );
        }

        public override TransitionEvent OnStateUpdate()
        {
            if (decorator.GameEntity.Destroyed)
                return TransitionEvent.Success;
            decorator.tempTimer = decorator.tempTimer + DCGameManager.Instance.Simulation.Timestep;
            TransitionEvent transition = decorator.tempTimer >= attackTime ? TransitionEvent.Success : TransitionEvent.Running;
            // The entity keeps following the arc during attacking to cover the part that traveling
            // left.
            decorator.UpdatePositionOnArc();
            return transition;
        }

        public override void OnStateExit()
        {
            decorator._target = null;
            // Clearing the path puts idle back to waiting for the next SetupLunge.
            decorator.path = null;
            if (decorator.GameEntity.Destroyed)
                return;
            if (decorator.onLungeLanded != null)
                decorator.onLungeLanded();
        }
    }
}
