/*
 * Drives an egg's show, hatch and regrow cycle on its Animator, timed against the game manager's
 * simulation clock. Shake reveals the egg and starts its shake animation. Hatch hides the egg,
 * plays particles and schedules a regrow. Update checks that schedule each frame and calls Grow
 * once the time is reached.
 */
using UnityEngine;

[AddComponentMenu("Dino City/Misc/Egg")]
public class DCEgg : MonoBehaviour
{
    #region Public

    public GameObject eggObj;
    public ParticleSystem hatchParticle;
    public float growDelay;

    public static int AnimHash_Shake = Animator.StringToHash("shake");
    public static int AnimHash_Grow = Animator.StringToHash("grow");

    #endregion

    #region Protected / Private

    protected Animator animator;
    protected bool hatched;
    protected float growTime;

    #endregion


    #region Control Functions

    // Called when the script instance is being loaded
    protected void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void Shake()
    {
        // Skips re-triggering while layer 0 is already in, or moving into, the shake state.
        if (AnimSet(AnimHash_Shake))
            return;

        eggObj.SetActive(true);
        animator.SetTrigger(AnimHash_Shake);
    }

    public void Hatch()
    {
        eggObj.SetActive(false);
        hatchParticle.Play(true);
        hatched = true;
        // Uses simulation time, so with Time 10 and growDelay 2 the egg regrows at 12.
        growTime = (float)DCGameManager.Instance.Simulation.Time + growDelay;
    }

    protected void Grow()
    {
        eggObj.SetActive(true);
        animator.SetTrigger(AnimHash_Grow);
    }

    #endregion


    #region Monobehaviour functions

    // Update is called once per frame
    protected void Update()
    {
        if (hatched && (float)DCGameManager.Instance.Simulation.Time >= growTime)
        {
            Grow();
            // Clearing the flag makes Grow fire once per Hatch.
            hatched = false;
        }
    }

    #endregion

    #region Utility Functions

    protected bool AnimSet(int hash)
    {
        var state = animator.GetCurrentAnimatorStateInfo(0);
        var nextState = animator.GetNextAnimatorStateInfo(0);
        // Matches short state names, so the states must be named exactly "shake" or "grow".
        return state.shortNameHash == hash || nextState.shortNameHash == hash;
    }

    #endregion
}
