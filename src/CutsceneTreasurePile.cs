using UnityEngine;

/// <summary>
/// This allows us to control the treasure pile animations and effects trigger any animations and effects on the treasure pile.
/// </summary>
[AddComponentMenu("Dino City/Cutscene/Objects/Treasure Pile")]
public class CutsceneTreasurePile : CutsceneObject
{
    //Disabling Default Field Warnings
    #pragma warning disable 0649

    public string popAnimationName;
    public string idleAnimationName;
    public GameObject fxIdleGlowPrefab;
    public float fxIdleGlowStopDelay;
    public GameObject fxExplosionPrefab;
    public float fxExplosionDelay;
    public float scaleOutDelay;
    public float scaleOutDuration;
    public GameObject[] scaleOutHideObjs;

    #pragma warning restore 0649

    private GameObject fxIdleGlowInstance;
    private GameObject fxExplosionInstance;
    private Vector3 originalScale;

    private TweenScale scaleTweener;

    protected override void Awake()
    {
        base.Awake();

        // The tween component is added in code and disabled so it only plays when asked.
        scaleTweener = this.gameObject.AddComponent<TweenScale>();
        scaleTweener.enabled = false;
        scaleTweener.duration = scaleOutDuration;
        // The start scale is read here, so scale changes made after Awake are undone by the tween.
        scaleTweener.from = this.transform.localScale;
        scaleTweener.to = new Vector3(.01f, .01f, .01f);

        SpawnIdleGlowFX();
        PlayIdleGlowFX();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Starts the treasurepile pop animation along with the glow and explosion effects and their associated delays.
    /// </summary>
    public void PlayTreasurePilePop()
    {
        ResetTreasurePile();

        PlayAnimation(popAnimationName);
        // These names must match method names exactly, because Invoke looks them up by string.
        Invoke("StopIdleGlowFX", fxIdleGlowStopDelay);
        Invoke("SpawnExplosionFX", fxExplosionDelay);
    }

    /// <summary>
    /// Resets the treasurepile for later usage, such as for a replay. So that the old fx don't play.
    /// </summary>
    public void ResetTreasurePile()
    {
        // Cancels every pending Invoke, including a scheduled hide from ScaleOut.
        CancelInvoke();
        scaleTweener.ResetToBeginning();
        scaleTweener.enabled = false;
        for (int i = 0; i < scaleOutHideObjs.Length; i++)
        {
            scaleOutHideObjs[i].SetActive(true);
        }

        PlayIdleGlowFX();
        PlayAnimation(idleAnimationName);

        if (fxExplosionInstance != null)
        {
            // Only the latest explosion is tracked; calling PlayTreasurePilePop twice before a
            // reset leaves the earlier one in place.
            Destroy(fxExplosionInstance);
        }
    }

    /// <summary>
    /// Scales the three objects chest, tower, and base out of the scene.
    /// </summary>
    public void ScaleOut()
    {
        Invoke("HideScaleObjs", scaleOutDelay);
        // The hide and the shrink use the same delay so the objects vanish as the scale-out
        // begins.
        scaleTweener.delay = scaleOutDelay;
        scaleTweener.PlayForward();
    }

    /// <summary>
    /// Scales the three objects chest, tower, and base out of the scene.
    /// </summary>
    public void ScaleOutImmediate()
    {
        HideScaleObjs();
        scaleTweener.PlayForward();
    }

    public void HideScaleObjs()
    {
        for(int i = 0; i < scaleOutHideObjs.Length; i++)
        {
            scaleOutHideObjs[i].SetActive(false);
        }
    }

    private void SpawnIdleGlowFX()
    {
        fxIdleGlowInstance = UnityUtils.InstantiateAsChild(fxIdleGlowPrefab, this.gameObject);
        fxIdleGlowInstance.transform.localPosition = Vector3.zero;
        fxIdleGlowInstance.transform.localRotation = fxIdleGlowPrefab.transform.localRotation;
    }

    private void StopIdleGlowFX()
    {
        ParticleSystem partSystem = fxIdleGlowInstance.GetComponentInChildren<ParticleSystem>();
        partSystem.Stop(true);
    }


    private void PlayIdleGlowFX()
    {
        ParticleSystem partSystem = fxIdleGlowInstance.GetComponentInChildren<ParticleSystem>();
        partSystem.Play(true);
    }

    private void SpawnExplosionFX()
    {
        fxExplosionInstance = UnityUtils.InstantiateAsChild(fxExplosionPrefab, this.gameObject);
        fxExplosionInstance.transform.localPosition = Vector3.zero;
        fxExplosionInstance.transform.localRotation = fxExplosionPrefab.transform.localRotation;
    }
}
