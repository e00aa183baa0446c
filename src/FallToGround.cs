/*
 * Animates an object above ground level straight down to y = 0 at a constant speed, with an
 * editor-set curve shaping the motion.
 */
using UnityEngine;

public class FallToGround : MonoBehaviour
{
    public float speed;
    public AnimationCurve curve;

    // Use this for initialization
    public void Start()
    {
        // Objects at or below zero start no tween.
        if (this.transform.position.y > 0)
        {
            // calculate time vs distance
            Vector3 targetPos = new Vector3(this.transform.position.x, 0, this.transform.position.z);
            float duration = UnityUtils.CalculateTimeOverDistance(this.transform.position, targetPos, speed);
            TweenPosition tp = TweenPosition.Begin(this.gameObject, duration, targetPos, true);
            tp.animationCurve = curve;
        }
    }
}
