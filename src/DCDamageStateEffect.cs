/*
 * Wraps two inspector events. Activate turns the object on and fires onActivate. Deactivate only
 * fires onDeactivate, and it also runs once from Awake.
 */
using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("Dino City/Damage State Effect")]
public class DCDamageStateEffect : MonoBehaviour
{
	public UnityEvent onActivate;
	public UnityEvent onDeactivate;

	public void Awake()
	{
		Deactivate();
	}

	public void Activate()
	{
		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
		if (onActivate != null)
		{
			onActivate.Invoke();
		}
	}

	public void Deactivate()
	{
		if (onDeactivate != null)
		{
			onDeactivate.Invoke();
		}
	}
}
