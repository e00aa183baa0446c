/*
 * Fades a quad in over the camera and moves the treasure objects onto the camera's layer.
 * ActivateFade always resets first, so a fade restarts from fully transparent. ResetFade also
 * returns the treasure objects to layer 0.
 */
using System.Collections;

using UnityEngine;

/// <summary>
/// This modifies the camera to include trigger fade out event when the treasure pile blows up.
/// </summary>
[AddComponentMenu("Dino City/Cutscene/Objects/Treasure Camera")]
public class CutsceneTreasureCamera : CutsceneCamera
{
    //Disabling Default Field Warnings
    #pragma warning disable 0649

    public GameObject fadeQuad;
    [Tooltip("How long it takes for the fade to happen.")]
    public float fadeInLength;
    [Tooltip("These gameobjects will have their layers updated to the the camera's upon fade activation.")]
    public GameObject[] treasureObjs;

    #pragma warning restore 0649


    private Material _quadMaterial;

    protected Coroutine fadeRoutine;

    protected Material quadMaterial
    {
        get
        {
            if (!_quadMaterial)
            {
                Renderer renderer = fadeQuad.GetComponent<Renderer>();
                // The material is fetched on first use and cached. Renderer.material gives this
                // renderer its own material instance.
                _quadMaterial = renderer.material;
            }
            return _quadMaterial;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public void ActivateFade()
    {
        ResetFade();
        int layer = gameObject.layer;
        for (int i = 0; i < treasureObjs.Length; i++)
        {
            // Moves each treasure object onto this camera's layer when the fade starts.
            treasureObjs[i].gameObject.ChangeLayer(layer);
        }
        fadeRoutine = StartCoroutine(FadeEnumerator());
    }

    public void ResetFade()
    {
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
            fadeRoutine = null;
        }
        for (int i = 0; i < treasureObjs.Length; i++)
        {
            treasureObjs[i].gameObject.ChangeLayer(0);
        }
        Color c = quadMaterial.color;
        c.a = 0;
        quadMaterial.color = c;
    }

    protected IEnumerator FadeEnumerator()
    {
        float elapsed = 0;
        float alpha = 0;
        while (alpha < 1)
        {
            elapsed += Time.deltaTime;
            // For example, a fadeInLength of 2 with 0.5-second frames gives alpha 0.25, 0.5, 0.75
            // and 1, then stops. A length of zero or less jumps straight to opaque in one frame.
            alpha = fadeInLength > 0 ? elapsed / fadeInLength : 1;
            Color c = quadMaterial.color;
            c.a = alpha;
            quadMaterial.color = c;
            yield return null;
        }
        fadeRoutine = null;
    }
}
