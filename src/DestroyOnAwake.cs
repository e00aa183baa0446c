/*
 * Schedules its own GameObject for destruction secondsDelay seconds after Awake.
 */
using System;
using UnityEngine;

[Obsolete("Use DestroyTrigger instead, it has a more versatile feature set.")]
public class DestroyOnAwake : MonoBehaviour
{
    public float secondsDelay;

    void Awake()
    {
        Destroy(gameObject, secondsDelay);
    }
}
