using System;
using UnityEngine;

/// <summary>
/// The view's way to its Animator for the game's decorators (through CAnimationTriggerHelper):
/// triggers, forced states, parameters, and a state's clip stretched to a wanted length through
/// the state's speed parameter.
/// </summary>
public class CAnimationTrigger : MonoBehaviour
{
	/// <summary>
	/// A state whose clip ForceAnimationLength may stretch: the clip's own length, and the float
	/// parameter the state multiplies its speed by.
	/// </summary>
	[Serializable]
	public class ClipInfo
	{
		public string state;
		public float length = 1f;
		public string speedParameter;
	}

	[Tooltip("The Animator driven; the first one under this object when empty.")]
	public Animator animator;

	public ClipInfo[] clips;

	private Animator TargetAnimator
	{
		get
		{
			if (animator == null)
			{
				animator = GetComponentInChildren<Animator>(true);
			}
			return animator;
		}
	}

	/// <summary>
	/// Sets the trigger; the speed parameter, when given, gets the multiplier first. The state
	/// machine takes the trigger when its transition allows (the layer is not forced).
	/// </summary>
	public void Trigger(AnimatorHash trigger, int layerIndex, AnimatorHash speedParam, float speedMultiplier)
	{
		Animator anim = TargetAnimator;
		if (anim == null || trigger == null)
		{
			return;
		}
		SetSpeed(anim, speedParam, speedMultiplier);
		anim.SetTrigger(trigger.Hash);
	}

	/// <summary>
	/// Plays the state named like the trigger from its start on the layer at once, without waiting
	/// for a transition; the trigger is not left pending.
	/// </summary>
	public void ForceTrigger(AnimatorHash trigger, int layerIndex, AnimatorHash speedParam, float speedMultiplier)
	{
		Animator anim = TargetAnimator;
		if (anim == null || trigger == null)
		{
			return;
		}
		SetSpeed(anim, speedParam, speedMultiplier);
		anim.ResetTrigger(trigger.Hash);
		anim.Play(trigger.Hash, layerIndex, 0f);
	}

	/// <summary>
	/// Makes the state's clip last length seconds: its speed parameter becomes the clip's length
	/// over the wanted one (a 1 s clip forced to 0.5 s plays at 2). States without a ClipInfo, and
	/// lengths of zero or less, are left alone.
	/// </summary>
	public void ForceAnimationLength(AnimatorHash state, float length)
	{
		Animator anim = TargetAnimator;
		ClipInfo clip = FindClip(state);
		if (anim == null || clip == null || length <= 0f || string.IsNullOrEmpty(clip.speedParameter))
		{
			return;
		}
		anim.SetFloat(Animator.StringToHash(clip.speedParameter), clip.length / length);
	}

	public void SetFloatParameter(AnimatorHash param, float value)
	{
		Animator anim = TargetAnimator;
		if (anim != null && param != null)
		{
			anim.SetFloat(param.Hash, value);
		}
	}

	public void SetIntegerParameter(AnimatorHash param, int value)
	{
		Animator anim = TargetAnimator;
		if (anim != null && param != null)
		{
			anim.SetInteger(param.Hash, value);
		}
	}

	public void SetBoolParameter(AnimatorHash param, bool value)
	{
		Animator anim = TargetAnimator;
		if (anim != null && param != null)
		{
			anim.SetBool(param.Hash, value);
		}
	}

	/// <summary>
	/// Plays the state on the layer at the normalized time; negative infinity keeps the time of
	/// the state when it is already playing.
	/// </summary>
	public void Play(AnimatorHash state, int layer, float normalizedTime)
	{
		Animator anim = TargetAnimator;
		if (anim != null && state != null)
		{
			anim.Play(state.Hash, layer, normalizedTime);
		}
	}

	private static void SetSpeed(Animator anim, AnimatorHash speedParam, float speedMultiplier)
	{
		// The short overloads of CAnimationTriggerHelper pass no parameter and a multiplier of 0.
		if (speedParam != null)
		{
			anim.SetFloat(speedParam.Hash, speedMultiplier);
		}
	}

	private ClipInfo FindClip(AnimatorHash state)
	{
		if (clips == null || state == null)
		{
			return null;
		}
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && Animator.StringToHash(clips[i].state) == state.Hash)
			{
				return clips[i];
			}
		}
		return null;
	}
}
