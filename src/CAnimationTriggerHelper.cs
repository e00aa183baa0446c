/*
 * Static entry points that let game logic drive animation on an entity's view. Each call looks up
 * the entity's view object through the game manager's view state, finds a CAnimationTrigger
 * component on its GameObject or a child, and forwards the request to it. When there is no view
 * entity or no such component, the call does nothing. Methods marked
 * [Conditional("CITYENGINE_VIEW")] have their call sites removed at compile time unless that
 * symbol is defined. The integer and bool setters lack the attribute, so their calls are always
 * compiled.
 */
using UnityEngine;
using System.Diagnostics;
using CoreEntity;

public static class CAnimationTriggerHelper
{
    /// <summary>
    /// layerIndex selects the Animator layer, and speedParam and speedMultiplier are passed through
    /// unchanged to CAnimationTrigger.Trigger.
    /// </summary>
    [Conditional("CITYENGINE_VIEW")]
    public static void Trigger(CGameEntity entity, AnimatorHash triggerParam, int layerIndex, AnimatorHash speedParam, float speedMultiplier)
    {
        // A null result means the entity has no view, and the method ends without effect.
        CViewEntity viewEntity = Singleton<CGameManager>.Instance.ViewState.FindViewEntity(entity);
        if (viewEntity != null)
        {
            // GetComponentInChildren checks the GameObject itself and then its descendants,
            // returning the first match; by default it skips inactive objects.
            CAnimationTrigger anim = viewEntity.GameObject.GetComponentInChildren<CAnimationTrigger>();
            if (anim != null)
            {
                anim.Trigger(triggerParam, layerIndex, speedParam, speedMultiplier);
            }
        }
    }

    [Conditional("CITYENGINE_VIEW")]
    public static void Trigger(CGameEntity entity, AnimatorHash triggerParam, AnimatorHash speedParam, float speedMultiplier)
    {
        // Uses layer 0.
        Trigger(entity, triggerParam, 0, speedParam, speedMultiplier);
    }

    [Conditional("CITYENGINE_VIEW")]
    public static void Trigger(CGameEntity entity, AnimatorHash triggerParam)
    {
        // Uses layer 0, a null speed parameter and multiplier 0; how a null speed parameter is
        // handled is left to CAnimationTrigger.
        Trigger(entity, triggerParam, 0, null, 0);
    }

    [Conditional("CITYENGINE_VIEW")]
    public static void ForceTrigger(CGameEntity entity, AnimatorHash triggerParam, int layerIndex, AnimatorHash speedParam, float speedMultiplier)
    {
        // Uses the same lookup as Trigger but forwards to CAnimationTrigger.ForceTrigger instead.
        CViewEntity viewEntity = Singleton<CGameManager>.Instance.ViewState.FindViewEntity(entity);
        if (viewEntity != null)
        {
            CAnimationTrigger anim = viewEntity.GameObject.GetComponentInChildren<CAnimationTrigger>();
            if (anim != null)
            {
                anim.ForceTrigger(triggerParam, layerIndex, speedParam, speedMultiplier);
            }
        }
    }

    [Conditional("CITYENGINE_VIEW")]
    public static void ForceTrigger(CGameEntity entity, AnimatorHash triggerParam, AnimatorHash speedParam, float speedMultiplier)
    {
        ForceTrigger(entity, triggerParam, 0, speedParam, speedMultiplier);
    }

    [Conditional("CITYENGINE_VIEW")]
    public static void ForceTrigger(CGameEntity entity, AnimatorHash triggerParam)
    {
        ForceTrigger(entity, triggerParam, 0, null, 0);
    }

    [Conditional("CITYENGINE_VIEW")]
    public static void ForceAnimationLength(CGameEntity entity, AnimatorHash triggerParam, float length)
    {
        // The trigger's hash and the requested length are forwarded unchanged to
        // CAnimationTrigger.ForceAnimationLength.
        CViewEntity viewEntity = Singleton<CGameManager>.Instance.ViewState.FindViewEntity(entity);
        if (viewEntity != null)
        {
            CAnimationTrigger anim = viewEntity.GameObject.GetComponentInChildren<CAnimationTrigger>();
            if (anim != null)
            {
                anim.ForceAnimationLength(triggerParam, length);
            }
        }
    }

    [Conditional("CITYENGINE_VIEW")]
    public static void SetFloatParameter(CGameEntity entity, AnimatorHash param, float value)
    {
        CViewEntity viewEntity = Singleton<CGameManager>.Instance.ViewState.FindViewEntity(entity);
        if (viewEntity != null)
        {
            CAnimationTrigger anim = viewEntity.GameObject.GetComponentInChildren<CAnimationTrigger>();
            if (anim != null)
            {
                anim.SetFloatParameter(param, value);
            }
        }
    }

    //public for unit tests
    public static void SetIntegerParameter(CGameEntity entity, AnimatorHash param, int value)
    {
        // Unlike most of its neighbours, this setter has no Conditional attribute, so calls to it
        // remain in builds without CITYENGINE_VIEW.
        CViewEntity viewEntity = Singleton<CGameManager>.Instance.ViewState.FindViewEntity(entity);
        if (viewEntity != null)
        {
            CAnimationTrigger anim = viewEntity.GameObject.GetComponentInChildren<CAnimationTrigger>();
            if (anim != null)
            {
                anim.SetIntegerParameter(param, value);
            }
        }
    }

    //public for unit tests
    public static void SetBoolParameter(CGameEntity entity, AnimatorHash param, bool value)
    {
        CViewEntity viewEntity = Singleton<CGameManager>.Instance.ViewState.FindViewEntity(entity);
        if (viewEntity != null)
        {
            CAnimationTrigger anim = viewEntity.GameObject.GetComponentInChildren<CAnimationTrigger>();
            if (anim != null)
            {
                anim.SetBoolParameter(param, value);
            }
        }
    }

    [Conditional("CITYENGINE_VIEW")]
    public static void Play(CGameEntity entity, AnimatorHash state, int layer, float normalizedTime) 
    {
        // state is the animator state to play, and layer and normalizedTime are forwarded as
        // given.
        CViewEntity viewEntity = Singleton<CGameManager>.Instance.ViewState.FindViewEntity(entity);
        if (viewEntity != null)
        {
            CAnimationTrigger anim = viewEntity.GameObject.GetComponentInChildren<CAnimationTrigger>();
            if (anim != null)
            {
                anim.Play(state, layer, normalizedTime);
            }
        }
    }

    [Conditional("CITYENGINE_VIEW")]
    public static void Play(CGameEntity entity, AnimatorHash state) {
        // float.NegativeInfinity is the default value of normalizedTime in Unity's Animator.Play.
        Play(entity, state, 0, float.NegativeInfinity);
    }
}
