/*
 * Puts a half-size debug sphere two units above a view entity's root and tints it through the
 * Color property. The constructor builds the sphere and subscribes to the game entity's destroy
 * event. The destroy handler unsubscribes and removes the sphere.
 */
using UnityEngine;

[ValidGameModes(GameMode.ANY)]
public class CDebugVisualizerDecorator : CViewEntityDecorator
{
  protected Color color;

  protected override bool RequireGameEntity
  {
    get
    {
      return true;
    }
  }

  public CDebugVisualizerDecorator(CViewEntity toDecorate)
    : base(toDecorate)
  {
    Vector3 position = Vector3.zero;
    position.y += 2f;
    this.DebugObject = UnityUtils.CreateDebugPrimitive(PrimitiveType.Sphere, "debug_health", Color.green, this.ViewEntity.RootGameObject.transform);
    this.DebugObject.transform.localPosition = position;
    this.DebugObject.transform.localScale = Vector3.one * 0.5f;
    // The field starts as (0,0,0,0) and black is (0,0,0,1), so the setter sees a change and paints
    // the sphere at once.
    this.Color = Color.black;
    this.ViewEntity.GameEntity.onDestroyed += new CGameEntity.EntityDestroyDelegate(this.HandleEntityDestroyed);
  }

  protected GameObject DebugObject { get; set; }

  public Color Color
  {
    get
    {
      return this.color;
    }
    set
    {
      // An equal colour returns early, so the material is not written again.
      if (!(this.color != value))
        return;
      this.color = value;
      this.RecalculateColor();
    }
  }

  public void RecalculateColor()
  {
    // Once HandleEntityDestroyed has run, the sphere is gone and later colour changes only update
    // the field.
    if (!(bool) ((Object) this.DebugObject))
      return;
    this.DebugObject.GetComponent<Renderer>().material.SetColor("_Color", this.Color);
    this.DebugObject.GetComponent<Renderer>().material.SetColor("_Emission", this.Color);
  }

  protected virtual void HandleEntityDestroyed(string id, bool immediate)
  {
    // Unsubscribing first means a later destroy event does not call this handler again.
    this.ViewEntity.GameEntity.onDestroyed -= new CGameEntity.EntityDestroyDelegate(this.HandleEntityDestroyed);
    if (!(bool) ((Object) this.DebugObject))
      return;
    Object.Destroy((Object) this.DebugObject);
    this.DebugObject = (GameObject) null;
  }

  public override void ManagedUpdate()
  {
  }
}
