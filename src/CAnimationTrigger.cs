using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the Animator of a view: triggers (with a playback speed when a speed parameter is
/// given), clip lengths forced to a duration, parameters and states.
/// </summary>
public class CAnimationTrigger : MonoBehaviour
{
	public Animator animator;

	/// <summary>
	/// The parameters set, by hash.
	/// </summary>
	public readonly Dictionary<int, object> Parameters = new Dictionary<int, object>();

	/// <summary>
	/// The lengths (seconds) the animations are stretched to, by hash.
	/// </summary>
	public readonly Dictionary<int, float> ForcedLengths = new Dictionary<int, float>();

	public void Trigger(AnimatorHash trigger, int layerIndex, AnimatorHash speedParam, float speedMultiplier)
	{
		if (speedParam != null)
		{
			SetFloatParameter(speedParam, speedMultiplier);
		}
		animator.SetTrigger(trigger.Hash);
	}

	/// <summary>
	/// As Trigger, playing the state from its start even while it plays.
	/// </summary>
	public void ForceTrigger(AnimatorHash trigger, int layerIndex, AnimatorHash speedParam, float speedMultiplier)
	{
		Trigger(trigger, layerIndex, speedParam, speedMultiplier);
		animator.Play(trigger.Name, layerIndex, 0f);
	}

	public void ForceAnimationLength(AnimatorHash animation, float length)
	{
		ForcedLengths[animation.Hash] = length;
	}

	public void SetFloatParameter(AnimatorHash param, float value)
	{
		Parameters[param.Hash] = value;
	}

	public void SetIntegerParameter(AnimatorHash param, int value)
	{
		Parameters[param.Hash] = value;
	}

	public void SetBoolParameter(AnimatorHash param, bool value)
	{
		Parameters[param.Hash] = value;
	}

	public void Play(AnimatorHash state, int layer, float normalizedTime)
	{
		animator.Play(state.Name, layer, normalizedTime);
	}
}
