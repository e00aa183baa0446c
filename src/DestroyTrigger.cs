/*
 * Destroys its GameObject destroyDelay seconds after Trigger, optionally detaching it first and
 * firing onTriggered once. TryTrigger uses the component when present and otherwise destroys the
 * object at once.
 */
using UnityEngine;
using UnityEngine.Events;

public class DestroyTrigger : MonoBehaviour {
    public float destroyDelay;
    public bool unparent;
    public bool onAwake;
    public UnityEvent onTriggered;

    protected float elapsed;
    protected bool triggered;

	public static void TryTrigger(GameObject go)
	{
		if (go == null)
            return;

		var destroyTrigger = go.GetComponent<DestroyTrigger> ();
		if (destroyTrigger != null)
			destroyTrigger.Trigger ();
		else
			UnityEngine.Object.Destroy (go);
	}

    protected void Awake()
    {
        if (onAwake)
            Trigger();
    }
	
    /// <summary>
    /// Counts scaled frame time on each Update while triggered.
    /// </summary>
    protected void Update()
    {
        if (triggered)
        {
            elapsed += Time.deltaTime;
            if (elapsed >= destroyDelay)
            {
                Destroy(gameObject);
            }
        }
    }

    public void Trigger()
    {
        if (!triggered)
        {
            if (unparent)
                transform.parent = null;

            triggered = true;
            if (onTriggered != null)
                onTriggered.Invoke();
        }
    }
}
