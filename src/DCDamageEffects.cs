/*
 * Drives damage visuals for one game entity from its health component's events. Damage events
 * flash the entity's color and spawn hit effects chosen by evasion, critical or normal hit, each
 * limited by a per-slot cooldown. Health updates map the health fraction onto threshold states,
 * which are sorted once in Awake from highest to lowest threshold. Only one state is active at a
 * time, and the active one's effects are switched off before the next one's are switched on. Both
 * handlers are subscribed when the view entity is initialized and removed before it is destroyed.
 */
using UnityEngine;
using System;

[AddComponentMenu("Dino City/View MonoBehaviour/Damage Effects")]
public class DCDamageEffects : CViewMonoBehaviour
{
    [Serializable]
    public class DCDamageState : IComparable, IComparable<DCDamageState>
    {
        [Range(1, 0)]
        public float           remainingHealth;
        public DCDamageStateEffect[] effects;
        public void OnEnter()
        {
            if (effects != null)
            {
                for (int i = 0; i < effects.Length; i++)
                {
                    if (effects[i] != null)
                        effects[i].Activate();
                }
            }
        }

        public void OnExit()
        {
            if (effects != null)
            {
                for (int i = 0; i < effects.Length; i++)
                {
                    if (effects[i] != null)
                        effects[i].Deactivate();
                }
            }            
        }

        int IComparable.CompareTo(object obj) 
        { 
            DCDamageState other = obj as DCDamageState; 
            if (obj == null) 
                throw (new ArgumentException("Object must be of type " + GetType().Name)); 
            
            return (remainingHealth.CompareTo(other.remainingHealth)) * -1; 
        }

        int IComparable<DCDamageState>.CompareTo(DCDamageState other)
        {
            return (remainingHealth.CompareTo(other.remainingHealth)) * -1;
        }
    }

	public DCDamageEffectsData 	    effectsData;
    public DCColorFlashData         colorFlashData;

    [Space(12)]
	public DCDamageState[]          states;

    public int                      initialState = -1;

    private DCHealthDecorator       healthDecorator;
    private int                     curStateIndex = -1;

	/// <summary>
	/// Earliest Time.time at which each entry slot may spawn again. Slot i is shared by index i of
	/// the evasion, critical and normal lists.
	/// </summary>
	private float[]                 allowedTimes;

	void Awake()
	{
		if (effectsData != null)
		{
			allowedTimes = new float[effectsData.GetMaxEntriesCount()];
		}

        if (states != null && states.Length > 0)
        {
            // After this sort, initialState and curStateIndex refer to the sorted order, not the
            // Inspector order.
            Array.Sort(states);
            if (initialState >= 0)
            {
                ApplyNewState(initialState);
            }
        }
	}

    protected override void ViewEntityInitialized ()
    {

        if (ViewEntity.GameEntity.TryLookupDecorator(out healthDecorator))
        {
            healthDecorator.onDamageApplied += HandleDamageApplied;
            healthDecorator.onHealthUpdated += HandleHealthUpdated;

            float health = (float) healthDecorator.Health;
            float maxHealth = (float) healthDecorator.MaxHealth.value;            
            // Applies the current health at once, so the matching state shows before any damage
            // arrives.
            HandleHealthUpdated(healthDecorator.Health, healthDecorator.MaxHealth.value);
        }
    }

    protected override void ViewEntityToBeDestroyed (bool immediate)
    {
        if (colorFlashData != null)
        {            
            DCColorFlashView colorFlashView = ViewEntity.GameObject.GetComponentInChildren<DCColorFlashView>();
            if (colorFlashView != null)
            {
                colorFlashView.Reset(true);                
            }
        }

        if (healthDecorator != null)
        {
            healthDecorator.onDamageApplied -= HandleDamageApplied;
            healthDecorator.onHealthUpdated -= HandleHealthUpdated;
        }        
    }

    /// <summary>
    /// Walks from startIndex and returns the last index whose threshold still holds. For thresholds
    /// {0.75, 0.5, 0.25}, going forward from 0 with health 0.4 matches 0 and 1, then stops at 0.25,
    /// so it returns 1. Going backward from 2 with health 0.6 steps to 1 and then 0, and stops
    /// because 0.6 is not above 0.75, so it returns 0. A health above every threshold returns -1,
    /// meaning no state.
    /// </summary>
    private int FindMatchingStateIndex(int startIndex, float normalizedHealth, bool forward)
    {
        int i = startIndex;
        int matchingStateIndex = -1;
        while(i >= 0 && i < states.Length)
        {
            DCDamageState state = states[i];
            if (forward)
            {
                if (normalizedHealth <= state.remainingHealth)
                {
                    matchingStateIndex = i;
                    ++i;
                    continue;
                }
            }
            else
            {
                if (normalizedHealth > state.remainingHealth)
                {
                    matchingStateIndex = i - 1;
                    --i;
                    continue;
                }
            }
            break;
        }
        return matchingStateIndex;
    }

    private void UpdateDamageState(float normalizedHealth)
    {
        if (states != null && states.Length > 0)
        {            
            // The search starts at the current state, or at the highest threshold when no state is
            // active. It goes toward lower thresholds only if health is at or below that state's
            // threshold.
            int startIndex = curStateIndex == -1 ? 0 : curStateIndex;
            DCDamageState state = states[startIndex];
            bool forward = true;
            if (normalizedHealth > state.remainingHealth)
            {
                forward = false;
            }

            int matchingStateIndex = FindMatchingStateIndex(startIndex, normalizedHealth, forward);

            ApplyNewState(matchingStateIndex);
        }
    }

    private void ApplyNewState(int matchingStateIndex)
    {
        // Repeated health updates that stay inside the same band do nothing, so effects are not
        // restarted.
        if (matchingStateIndex != curStateIndex)
        {
            // The old state is exited before the index changes. Index -1 means no active state.
            if (curStateIndex >= 0)
            {
                DCDamageState curState = states[curStateIndex];
                curState.OnExit();
            }

            curStateIndex = matchingStateIndex;

            if (curStateIndex >= 0)
            {
                DCDamageState matchingState = states[curStateIndex];
                matchingState.OnEnter();
            }
        }
    }

    void HandleDamageApplied(ref DamageInfo dmgInfo)
    {        
        if (!dmgInfo.isEvaded && colorFlashData != null)
        {
            DCColorFlashView colorFlashView = ViewEntity.GameObject.GetComponentInChildren<DCColorFlashView>();
            if (colorFlashView != null)
            {
                // The flash lasts as long as the time of the curve's last key.
                colorFlashView.Flash(colorFlashData.color, colorFlashData.curve[colorFlashData.curve.keys.Length-1].time, false);
            }
        }	

		if (effectsData != null)
		{
            // Evaded hits skip the flash and use only evasion entries. A critical hit falls back
            // to normal entries when its list is empty.
            if (dmgInfo.isEvaded)
            {
                if (effectsData.evasionEntries != null)
                {
                    SpawnEffects(effectsData.evasionEntries, effectsData.usePool);
                }
            }
            else if (dmgInfo.isCriticalHit && effectsData.criticalEntries != null &&
                    effectsData.criticalEntries.Length > 0)
            {
                SpawnEffects(effectsData.criticalEntries, effectsData.usePool);
            }
            else if (effectsData.entries != null)
            {
                SpawnEffects(effectsData.entries, effectsData.usePool);
            }		
		}
    }

    void SpawnEffects(DCDamageEffectsData.Entry[] entries, bool usePool)
    {
        // Every effect spawns at the center of the entity's bounding box.
        Vector3 pos = (Vector3) ViewEntity.GameEntity.BoundingBox.Center;

        // Each entry spawns only when its slot's cooldown has passed. For example, with
        // spacingTime 0.5 a spawn at time 10 blocks that slot until 10.5.
        for (int i = 0; i < entries.Length; i++)
        {
            DCDamageEffectsData.Entry entry = entries[i];
            float allowedTime = allowedTimes[i];
            if (allowedTime <= Time.time)
            {
                entry.Spawn(pos, usePool);
                allowedTimes[i] = Time.time + entry.spacingTime;
            }            
        }
    }

    void HandleHealthUpdated(FixedMath.Fix64 newHealth, FixedMath.Fix64 maxHealth)
    {
        if (states != null && states.Length > 0)
        {
            // Fix64 division gives the fraction of max health, for example 40 / 160 = 0.25.
            float healthNorm = (float) (newHealth / maxHealth);
            
            UpdateDamageState(healthNorm);
        }
    }
}
