/*
 * Drives a segmented energy meter built from copies of a hidden prototype chunk, each holding
 * "Fill_Bar" and "Regen_Bar" progress bars and a "Glow_Sprite". SetPipCount rebuilds the chunks,
 * and the RageProgress and RegenProgress properties spread one 0–1 value across them as
 * consecutive slices. HandleEnergyChanged and HandleSoftMaxEnergyChanged push game energy into the
 * chunks, the label, the highlight overlay and the glow and particle effects. Awake must run
 * before any glow plays, since it captures the alpha that glows fade up to.
 */
using UnityEngine;

public class DCUIRageMeter : MonoBehaviour
{
    /// <summary>
    /// Template chunk that every pip is cloned from; Awake hides it so only the clones show.
    /// </summary>
    public GameObject protoChunk;
    public UIGrid chunkGrid;
    public UIWidget meterWidthProxy;
    public int chunkPadding;
    
    public Transform energyTransform;
    public UILabel energyLabel;
    public UISprite rageMeterHighlightOverlay;
    
    public TweenAlpha energyIconEffectAlphaTween;
    public TweenScale energyIconEffectScaleTween;
    
    public DCUISpriteAnimation energySpriteAnim;
    public DCUISpriteAnimation longEnergySpriteAnim;
    
    public float energyPipGlowDuration;
    public float energyFullGlowDuration;
    
    public AnimationCurve energyPipGlowCurve;
    public AnimationCurve energyFullGlowCurve;
    
    public ParticleSystem energyIncreaseParticles;
    public DCUISpriteAnimation lightningSpriteAnim;
    
    /// <summary>
    /// Current pip objects, or null before the first SetPipCount or after a count of zero or less;
    /// the progress getters and setters treat null as no pips.
    /// </summary>
    private GameObject[] chunks;
    /// <summary>
    /// Alpha read from the prototype's glow sprite in Awake, used as the peak of every glow tween
    /// because the clones start at alpha 0.
    /// </summary>
    private float glowAlpha;
    
    /// <summary>
    /// Reading returns 1 when every fill bar is full and 0 when there are no chunks.
    /// </summary>
    public float RageProgress
    {
        get
        {
            return GetProgress("Fill_Bar");
        }
        set
        {
            SetProgress("Fill_Bar", value);
        }
    }
    
    public float RegenProgress
    {
        get
        {
            return GetProgress("Regen_Bar");
        }
        set
        {
            SetProgress("Regen_Bar", value);
        }
    }
    
    public void Awake()
    {
        glowAlpha = UnityUtils.FindChildRecursive<UISprite>(protoChunk, "Glow_Sprite", true).alpha;
        protoChunk.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The old chunks are always destroyed first, so calling this with zero or a negative count
    /// leaves the meter empty with chunks set to null.
    /// </summary>
    public void SetPipCount(int count)
    {
        if (chunks != null)
        {
            for (int i = 0; i < chunks.Length; i++)
            {
                // Destroy only takes effect later in the frame, so the chunk is detached and
                // deactivated now to keep it out of the grid's Reposition below.
                chunks[i].transform.parent = null;
                chunks[i].gameObject.SetActive(false);
                GameObject.Destroy(chunks[i]);
            }
            
            chunks = null;
        }
        
        // When this flag is false, the prototype's sprite animation and glow are switched off
        // before cloning, so the new chunks copy that state.
        if (!DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0>().FirstFTUEBattleComplete)
        {
            protoChunk.GetComponentInChildren<DCUISpriteAnimation>(true).enabled = false;
            var ndEnd = UnityUtils.FindChildRecursive(protoChunk, "Glow_Sprite", true);
            ndEnd.SetActive(false);
            ndEnd = UnityUtils.FindChildRecursive(energySpriteAnim.gameObject, "Glow Sprite", true);
            ndEnd.SetActive(false);
        }
        
        if (count > 0)
        {
            chunks = new GameObject[count];
            int chunkWidth = protoChunk.GetComponentInChildren<UIWidget>(true).width;
            // Each grid cell is the chunk width plus padding on both sides, e.g. a width of 20 and
            // padding of 3 give cells of 26.
            float chunkWidthWithPadding = chunkWidth + ( chunkPadding * 2 );
            
            for (int i = 0; i < chunks.Length; i++)
            {
                chunks[i] = NGUITools.AddChild(chunkGrid.gameObject, protoChunk);
                chunks[i].transform.localScale = new Vector3(1.01f, 1.0f, 1.0f);
                chunks[i].SetActive(true);
                chunks[i].name = "Energy_Chunk_" + i;
                
                var glowSprite = UnityUtils.FindChildRecursive<UISprite>(chunks[i], "Glow_Sprite", true);
                if (!DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0>().FirstFTUEBattleComplete)
                {
                    glowSprite.gameObject.SetActive(false);
                }
                else
                {
                    glowSprite.gameObject.SetActive(true);
                }
                
                // Glows start invisible; PlayGlow later tweens this alpha from 0 up to glowAlpha.
                glowSprite.alpha = 0f;
                UIWidget chunkSpriteWidget = chunks[i].GetComponent<UIWidget>();
                chunkSpriteWidget.width = chunkWidth;
            }
            
            chunkGrid.cellWidth = chunkWidthWithPadding;
            chunkGrid.Reposition();   
        }
    }
    
    /// <summary>
    /// The tween fades from 0 to glowAlpha over the given duration, repeating when loop is true;
    /// the glow is still hidden afterwards if the flag below is false.
    /// </summary>
    public void PlayGlow(int chunkIndex, float duration, AnimationCurve curve, bool loop)
    {
        GameObject glowSprite = UnityUtils.FindChildRecursive(chunks[chunkIndex], "Glow_Sprite", true);
        TweenAlpha glowAlphaTween = UITweener.Begin<TweenAlpha>(glowSprite, duration);
        glowAlphaTween.from = 0f;
        glowAlphaTween.to = glowAlpha;
        glowAlphaTween.style = loop ? UITweener.Style.Loop : UITweener.Style.Once;
        glowAlphaTween.animationCurve = curve;

        if (!DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0>().FirstFTUEBattleComplete)
        {
            glowSprite.SetActive(false);
        }
    }
    
    public void PlayGlowOnAll(float duration, AnimationCurve curve, bool loop)
    {
        for ( int i = 0; i < chunks.Length; i++ )
        {
            PlayGlow(i, duration, curve, loop);
        }
    }
    
    /// <summary>
    /// A chunk that has never glowed has no TweenAlpha and is skipped.
    /// </summary>
    public void StopGlow()
    {
        for ( int i = 0; i < chunks.Length; i++ )
        {
            GameObject glowSprite = UnityUtils.FindChildRecursive(chunks[i], "Glow_Sprite", true);
            TweenAlpha glowAlphaTween = glowSprite.GetComponent<TweenAlpha>();
            
            if ( glowAlphaTween != null )
            {
                // The style goes back to Once before resetting, so a looping full-meter glow also
                // ends and sits at its starting alpha of 0.
                glowAlphaTween.style = UITweener.Style.Once;
                glowAlphaTween.ResetToBeginning();
                glowAlphaTween.enabled = false;
            }
        }
    }
    
    /// <summary>
    /// Scans for the first chunk whose bar is not full and maps that bar's value back through the
    /// chunk's slice; e.g. with 4 chunks, chunk 2 covers 0.5 to 0.75.
    /// </summary>
    protected float GetProgress(string barName)
    {
        float value = 0;
        
        if ( chunks != null && chunks.Length > 0 )
        {
            value = 1;
            float chunkInc = 1f / chunks.Length;//This should only be calculated once for each set of bars but chunks could change after creating the meter so we're calculating it on every set/get on the properties
            for (int i = 0; i < chunks.Length; i++)
            {
                var bar = UnityUtils.FindChildRecursive<UIProgressBar>(chunks[i], barName, true);
                // Chunks before this one are full and later ones are treated as empty, so only
                // this chunk's partial fill decides the result.
                if (bar.value < 1)
                {
                    float maxValue = chunkInc * (i + 1);
                    float minValue = i == 0 ? 0 : maxValue - chunkInc; 
                    value = UnityUtils.GetUnnormalizedValue(bar.value, minValue, maxValue);
                    break;
                }
            }   
        }
        
        return value;
    }
    
    /// <summary>
    /// Every chunk's bar gets the whole value normalised against that chunk's own slice.
    /// </summary>
    protected void SetProgress(string barName, float value)
    {
        if ( chunks != null && chunks.Length > 0 )
        {
            int numChunks = chunks.Length;
            float chunkInc = 1f / numChunks;//This could change every set/get, trying to minimize calculations
            for (int i = 0; i < numChunks; i++)
            {
                var bar = UnityUtils.FindChildRecursive<UIProgressBar>(chunks[i], barName, true);
                // Chunk i covers i/n to (i+1)/n; with 5 chunks, chunk 1 covers 0.2 to 0.4.
                float maxValue = chunkInc * (i + 1);
                float minValue = i == 0 ? 0 : maxValue - chunkInc;
                bar.value = UnityUtils.GetNormalizedValue(value, minValue, maxValue);
            }   
        }
    }
    
    /// <summary>
    /// The label text is the only record of the previous energy, so it is parsed before being
    /// overwritten.
    /// </summary>
    public void HandleEnergyChanged(int energy, int softMaxEnergy, bool isMaxEnergyIncrease)
    {
        int prevEnergy = int.Parse(energyLabel.text);
        energyLabel.text = energy.ToString();
        RageProgress = UnityUtils.GetNormalizedValue(energy, 0f, softMaxEnergy);
        
        int cellWidth = Mathf.RoundToInt(chunkGrid.cellWidth);
        // The overlay spans one rounded cell per soft-max point, e.g. 5 points with 26-wide cells
        // give 130.
        rageMeterHighlightOverlay.width = softMaxEnergy * cellWidth; 
        
        bool energyIsUnderMax = energy < softMaxEnergy;
        if ( energyIsUnderMax )
        {
            bool didIncrease = ( energy - prevEnergy ) > 0;
            
            energySpriteAnim.ResetToBeginning();
            energySpriteAnim.Play();
            
            if ( didIncrease )
            {
                float clackDuration = 0.6f;
                var energyScaleTween = UITweener.Begin<TweenScale>(energyTransform.gameObject, clackDuration);
                energyScaleTween.from = Vector3.one;
                energyScaleTween.to = Vector3.one * 1.5f;
                energyScaleTween.animationCurve = UnityUtils.CreateAnimationBellCurve(clackDuration);
                
                // The pip just filled sits at index energy - 1; going from 2 to 3 energy glows
                // chunk 2 once.
                PlayGlow( energy - 1, energyPipGlowDuration, energyPipGlowCurve, false );
            }
            else
            {
                // A drop or no change below max clears every glow, including an earlier full-meter
                // loop.
                StopGlow();
            }
        }
        
        // When a max increase arrives below max, this runs after the single-pip glow above and
        // replaces it with the looping glow on all chunks.
        if ( !energyIsUnderMax || isMaxEnergyIncrease )
        {
            PlayGlowOnAll( energyFullGlowDuration, energyFullGlowCurve, true );
            energyIncreaseParticles.gameObject.SetActive(true);
            energyIncreaseParticles.Play();
            
            longEnergySpriteAnim.ResetToBeginning();
            longEnergySpriteAnim.Play();
            
            energyIconEffectAlphaTween.ResetToBeginning();
            energyIconEffectAlphaTween.PlayForward();
            
            energyIconEffectScaleTween.ResetToBeginning();
            energyIconEffectScaleTween.PlayForward();
        }
    }
    
    /// <summary>
    /// The pips are rebuilt before HandleEnergyChanged so the progress and glow calls reach the new
    /// chunks, and passing true makes the full-meter effects play.
    /// </summary>
    public void HandleSoftMaxEnergyChanged(int energy, int maxEnergy)
    {
        SetPipCount(maxEnergy);
        HandleEnergyChanged(energy, maxEnergy, true);
        
        int cellWidth = Mathf.RoundToInt(chunkGrid.cellWidth);
        rageMeterHighlightOverlay.width = maxEnergy * cellWidth;
                
        lightningSpriteAnim.gameObject.SetActive(true);
        lightningSpriteAnim.ResetToBeginning();
        lightningSpriteAnim.Play();
        
        energyIncreaseParticles.gameObject.SetActive(true);
        energyIncreaseParticles.Play();
    }
}
