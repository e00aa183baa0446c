/*
 * Fades a sprite's alpha in and out on timers read from the blueprint. LoadFromBlueprint fixes the
 * base colour, taken from the blueprint or else the renderer. It builds opaque and transparent
 * versions that differ only in alpha, and enables each fade whose start key exists. ManagedUpdate
 * counts elapsed time and, once a fade's start is passed, lerps between the two colours over that
 * fade's length.
 */
using UnityEngine;

[ValidGameModes(GameMode.ANY)]
public class CSpriteDecorator : CViewEntityDecorator
{
  protected SpriteRenderer spriteRenderer;
  protected bool hasFadeIn;
  protected bool hasFadeOut;
  protected float fadeInStart;
  protected float fadeOutStart;
  protected float fadeInLength;
  protected float fadeOutLength;
  protected Color32 fadedInColor;
  protected Color32 fadedOutColor;
  protected float fadeInTimer;
  protected float fadeOutTimer;
  protected float passedTime;

  protected override bool RequireGameEntity
  {
    get
    {
      return false;
    }
  }

  public CSpriteDecorator(CViewEntity toDecorate)
    : base(toDecorate)
  {
    // The renderer is the first SpriteRenderer found under the entity's object, looked up once
    // here.
    this.spriteRenderer = this.ViewEntity.GameObject.GetComponentInChildren<SpriteRenderer>();
  }

  public override void LoadFromBlueprint(CBlueprint bp)
  {
    Color32 color = (Color32) this.spriteRenderer.color;
    if (bp.DatumExists("SpriteColor"))
    {
      color = bp.GetDatum<Color32>("SpriteColor");
      this.spriteRenderer.color = (Color) color;
    }
    // The faded-in colour keeps the base alpha, so a fade-in returns to that alpha rather than to
    // full opacity.
    this.fadedInColor = new Color32(color.r, color.g, color.b, color.a);
    this.fadedOutColor = new Color32(color.r, color.g, color.b, (byte) 0);
    if (bp.DatumExists("FadeInStart"))
    {
      this.fadeInStart = bp.GetDatum<float>("FadeInStart");
      // The start key alone decides whether the fade exists; its length is read together with it.
      this.fadeInLength = bp.GetDatum<float>("FadeInLength");
      this.fadeInTimer = 0.0f;
      this.hasFadeIn = true;
    }
    if (!bp.DatumExists("FadeOutStart"))
      return;
    this.fadeOutStart = bp.GetDatum<float>("FadeOutStart");
    this.fadeOutLength = bp.GetDatum<float>("FadeOutLength");
    this.fadeOutTimer = 0.0f;
    this.hasFadeOut = true;
  }

  public override void ManagedUpdate()
  {
    this.passedTime += Time.deltaTime;
    if (this.hasFadeIn && (double) this.passedTime >= (double) this.fadeInStart)
    {
      this.fadeInTimer += Time.deltaTime;
      // The fade timer counts only from the frame passedTime reaches fadeInStart, so the lerp
      // weight runs over fadeInLength after the start time.
      this.spriteRenderer.color = (Color) Color32.Lerp(this.fadedOutColor, this.fadedInColor, UnityUtils.GetNormalizedValue(this.fadeInTimer, 0.0f, this.fadeInLength));
    }
    // Both fades can run in one frame; the fade-out is written second, so it wins where the
    // windows overlap.
    if (!this.hasFadeOut || (double) this.passedTime < (double) this.fadeOutStart)
      return;
    this.fadeOutTimer += Time.deltaTime;
    this.spriteRenderer.color = (Color) Color32.Lerp(this.fadedInColor, this.fadedOutColor, UnityUtils.GetNormalizedValue(this.fadeOutTimer, 0.0f, this.fadeOutLength));
  }
}
