/*
 * Drives an entity through a dash from idle to windup to traveling and back to idle, with the
 * states built by a state machine that subclasses can replace. A caller tests InDashRange, stores
 * a two-point path and a target with SetupDash once the cooldown has passed, then calls
 * UpdateDashState once per step. Idle leaves as soon as a path exists. Windup plays a timed
 * animation. Traveling moves the entity along the path with an evasion bonus, then its exit clears
 * the path and starts the cooldown. A stun raised by DCStunDecorator forces the machine back to
 * idle.
 */
using System.Collections.Generic;
using CitiesEngine;
using CitiesEngine.Animators;
using CitiesEngine.Engine;
using FixedMath;

[ValidGameModes()]
public abstract class DCDashDecorator : CGameEntityDecorator
{
    public static readonly AnimatorHash AnimHash_Windup = new AnimatorHash("dash_windup");
    public static readonly AnimatorHash AnimHash_Dash = new AnimatorHash("dash");

    /// <summary>
    /// Loaded from the blueprint; InDashRange floors the distance before testing it against min and
    /// max.
    /// </summary>
    public FixedMinMaxRangeAttribute dashRange;
    public Fix64 dashSpeed;
    public Fix64 cooldownTime;
    /// <summary>
    /// Null while no dash is pending; otherwise [0] is the start and [1] the destination. SetupDash
    /// fills it, idle and DashDirection read it, and the traveling exit clears it.
    /// </summary>
    protected FixVector3[] path;

    protected CGameEntity _target;
    /// <summary>
    /// A key into both states and transitionMap. "idle" is hard-coded in IsDashing and HandleStun,
    /// so any SetupStateMachine override must still define an "idle" state.
    /// </summary>
    private string _currentStateId;
    private Dictionary<string, DashState> states;
    private Dictionary<string, string> transitionMap;
    /// <summary>
    /// Simulation time at which the next dash may be set up; the traveling exit sets it to the
    /// current time plus cooldownTime.
    /// </summary>
    private Fix64 cooldownEnd;
    private bool isStunned;

    public DCDashDecorator(
        CGameEntity toDecorate
    ) : base(toDecorate)
    {
        // Both handlers are removed again in HandleEntityDestroyed.
        GameEntity.onDestroyed += HandleEntityDestroyed;
        GameEntity.onUpgradeCompleted += HandleUpgradeCompleted;
    }

    public virtual bool IsDashing {
        get {
            // True in every non-idle state, so windup already counts as dashing even though the
            // entity has not moved yet.
            return !isStunned && _currentStateId != "idle";
        }
    }

    public CGameEntity Target {
        get {
            return _target;
        }
    }

    public string CurrentStateId {
        get {
            return _currentStateId;
        }
    }

    public bool IsCooldownDone {
        get {
            return cooldownEnd <= DCGameManager.Instance.Simulation.Time;
        }
    }

    public bool CanDash {
        get {
            // Reflects only the stun; the cooldown must be checked separately through
            // IsCooldownDone or the result of SetupDash.
            return !isStunned;
        }
    }

    public FixVector3? DashDirection { get {
        if (path != null)
            return (path[1] - path[0]).normalized;
        return null;
    } }

    public override void LoadFromBlueprint(CBlueprint bp)
    {
        dashRange = new FixedMinMaxRangeAttribute();
        dashRange.min = bp.GetDatum<Fix64>("Dash Range Min");
        dashRange.max = bp.GetDatum<Fix64>("Dash Range Max");
        dashSpeed = bp.GetDatum<Fix64>("Dash Speed");
        cooldownTime = bp.GetDatum<Fix64>("Dash Cooldown");

        // The chosen initial state is entered at once, so its OnStateEnter runs before the first
        // UpdateDashState.
        _currentStateId = SetupStateMachine(bp, out states, out transitionMap);
        states[_currentStateId].OnStateEnter();
    }

    public override void OnDecoratorsLoadedFromBlueprint()
    {
        DCStunDecorator stunDecorator;
        // The stun decorator is optional; without it isStunned stays false.
        if (GameEntity.TryGetDecorator<DCStunDecorator>(out stunDecorator))
        {
            stunDecorator.onStunSet += HandleStun;
            stunDecorator.onStunFinish += HandleStunFinish;
        }
    }

    public bool InDashRange(FixVector3 targetPos)
    {
        // A distance of 7.9 is tested as 7, so with a minimum of 8 it falls outside the range.
        Fix64 distanceToLand = Fix64.Floor(FixVector3.Distance(GameEntity.Position, targetPos));
        return FixMathUtil.IsBetween(distanceToLand, dashRange.min, dashRange.max);
    }

    public bool SetupDash(FixVector3 dashPos, CGameEntity target)
    {
        // Only the cooldown is checked, not the current state. The start point is the entity's
        // position at the time of this call.
        if (IsCooldownDone)
        {
            path = new FixVector3[]{
                GameEntity.Position,
                dashPos
            };
            _target = target;
            return true;
        }
        return false;
    }

    public void UpdateDashState()
    {
        DashState state = states[_currentStateId];
        string transition = state.OnStateUpdate();
        // Any other string keeps the current state.
        if (transition == "success")
        {
            state.OnStateExit();
            _currentStateId = transitionMap[_currentStateId];
            state = states[_currentStateId];
            state.OnStateEnter();
        }
    }

    /// <summary>
    /// States and transitionMap must use the same ids, and every state that can return "success"
    /// needs an entry in transitionMap.
    /// </summary>
    protected virtual string SetupStateMachine(
        CBlueprint bp,
        out Dictionary<string, DashState> states,
        out Dictionary<string, string> transitionMap
    ) {
        states = new Dictionary<string, DashState>() {
            {"idle", new IdleState(this, bp)},
            {"windup", new WindupState(this, bp)},
            {"traveling", new TravelingState(this, bp)}
        };
        transitionMap = new Dictionary<string, string>() {
            {"idle", "windup"},
            {"windup", "traveling"},
            {"traveling", "idle"}
        };
        return "idle";
    }

    protected void UpdatePositonOnPath(Fix64 t)
    {
        // t of 0 places the entity at the start and t of 1 at the destination.
        FixVector3 pos = FixVector3.Lerp(path[0], path[1], t);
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

    protected virtual void HandleEntityDestroyed(
        string id,
        bool immediate
    ) {
        GameEntity.onDestroyed -= HandleEntityDestroyed;
        GameEntity.onUpgradeCompleted -= HandleUpgradeCompleted;
    }

    protected virtual void HandleUpgradeCompleted(int newLevel)
    { }

    protected void HandleStun(
        Fix64 duration,
        DCStunDecorator.StunStyle style,
        FixVector3 sourcePosition,
        bool approachCenter
    ) {
        isStunned = true;
        // Leaving through OnStateExit keeps the states balanced: a traveling exit removes the
        // evasion bonus, clears the path and starts the cooldown, while the windup exit does
        // nothing and leaves the path set.
        if (_currentStateId != "idle")
        { // force an idle state
            DashState state = states[_currentStateId];
            state.OnStateExit();
            _currentStateId = "idle";
            state = states[_currentStateId];
            state.OnStateEnter();
        }
    }

    protected void HandleStunFinish()
    {
        // No state is re-entered here; later updates carry on from idle.
        isStunned = false;
    }

    /// <summary>
    /// Each state is entered once, updated on every UpdateDashState until it returns "success", and
    /// exited before the next state is entered.
    /// </summary>
    protected abstract class DashState
    {
        protected DCDashDecorator decorator;
        public DashState(
            DCDashDecorator decorator,
            CBlueprint bp
        ) {
            this.decorator = decorator;
        }

        public abstract void OnStateEnter();
        public abstract string OnStateUpdate();
        public abstract void OnStateExit();
    }

    protected class IdleState : DashState
    {
        public IdleState(
            DCDashDecorator decorator,
            CBlueprint bp
        ) : base(decorator, bp) { }

        public override void OnStateEnter()
        { }

        public override string OnStateUpdate()
        {
            // Idle only waits for a path; leaving traveling clears it again.
            return decorator.path == null ? "running" : "success";
        }

        public override void OnStateExit() { }
    }

    protected class WindupState : DashState
    {
        protected Fix64 windupTime;
        protected Fix64 timer;

        public WindupState(
            DCDashDecorator decorator,
            CBlueprint bp
        ) : base(decorator, bp) {
            windupTime = bp.GetDatum<Fix64>("Dash Windup Time");
        }

        public override void OnStateEnter()
        {
            timer = Fix64.Zero;
            CAnimationTriggerHelper.ForceAnimationLength(
                decorator.GameEntity,
                AnimHash_Windup,
                (float)windupTime
            );
            CAnimationTriggerHelper.Trigger(
                decorator.GameEntity,
                AnimHash_Windup
            );
        }

        public override string OnStateUpdate()
        {
            // The timer is checked before it is increased. With windupTime 0.5 and a timestep of
            // 0.25, the checks see 0, 0.25 and 0.5, so the third update returns "success".
            string transition = timer >= windupTime ? "success" : "running";
            timer = timer + DCGameManager.Instance.Simulation.Timestep;
            decorator.UpdateLookTowardsTarget();
            return transition;
        }

        public override void OnStateExit() { }
    }

    protected class TravelingState : DashState
    {
        protected Fix64 evasionBonus;
        protected Fix64 travelTime;
        protected Fix64 timer;

        public TravelingState(
            DCDashDecorator decorator,
            CBlueprint bp
        ) : base(decorator, bp) {
            // The bonus is added on enter and taken away on exit, so every entry into traveling
            // must be followed by its exit, including the forced exit in HandleStun.
            evasionBonus = bp.GetDatum<Fix64>("Dash Evasion Bonus");
        }

        public override void OnStateEnter()
        {
            DCHealthDecorator health;
            if (decorator.GameEntity.TryLookupDecorator<DCHealthDecorator>(out health))
            {
                health.Evasion.bonus += evasionBonus;
            }
            timer = Fix64.Zero;
            // Recomputed from the current path on each entry, because every dash has its own path.
            travelTime = FixMathUtil.CalculateTimeOverDistance(
                decorator.path,
                decorator.dashSpeed
            );

            CAnimationTriggerHelper.Trigger(
                decorator.GameEntity,
                AnimHash_Dash
            );
        }

        public override string OnStateUpdate()
        {
            FixVector3[] path = decorator.path;
            timer = timer + DCGameManager.Instance.Simulation.Timestep;
            // A zero travel time yields One, which finishes the dash on its first update.
            Fix64 normTime = travelTime > Fix64.Zero ? FixMathUtil.Normalize(timer, Fix64.Zero, travelTime) : Fix64.One;
            decorator.UpdatePositonOnPath(normTime);
            decorator.UpdateLookTowardsTarget();

            string transition = normTime >= Fix64.One ? "success" : "running";
            return transition;
        }

        public override void OnStateExit()
        {
            DCHealthDecorator health;
            if (decorator.GameEntity.TryLookupDecorator<DCHealthDecorator>(out health))
            {
                health.Evasion.bonus -= evasionBonus;
            }
            // The dash is spent: idle waits for a new path, after the cooldown.
            decorator.path = null;
            // The cooldown counts from the end of traveling, not from the start of the dash.
            decorator.cooldownEnd = DCGameManager.Instance.Simulation.Time + decorator.cooldownTime;
        }
    }
}
