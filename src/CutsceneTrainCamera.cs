using UnityEngine;

using UnityStandardAssets.ImageEffects;

/// <summary>
/// This allows for us to check certain image effects when transitioning to the train cameras during the outro sequence.
/// </summary>
[AddComponentMenu("Dino City/Cutscene/Objects/Train Camera")]
public class CutsceneTrainCamera : CutsceneCamera
{
    #region Fields

    private SepiaBlendB sepiaBlend;
    private NoiseAndScratches noise;
    private float grainSize;

    #endregion

    #region Methods

    /// <summary>
    /// Both effect components must be on the same GameObject as this camera.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        sepiaBlend = gameObject.GetComponent<SepiaBlendB>();
        noise = gameObject.GetComponent<NoiseAndScratches>();
        // The starting grain size is kept so ResetSepia can restore it after TurnOffSepia zeroes
        // it.
        grainSize = noise.grainSize;
    }

    public void ResetSepia()
    {
        sepiaBlend.SetActive(true);
        sepiaBlend.SetProgress(1f);
        noise.grainSize = grainSize;
    }

    public void TurnOffSepia()
    {
        sepiaBlend.SetLerpScalar(0.5f);
        sepiaBlend.SetActive(false);
        noise.grainSize = 0f;
    }

    #endregion
}
