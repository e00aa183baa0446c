/*
 * Shows a resource icon over an entity while its collection job is ready, and turns a click into a
 * collection. LoadFromBlueprint picks the icon layout for the game mode and looks up the entity's
 * job by id. It then creates the icon hidden and hooks its click and the entity's destroy.
 * ManagedUpdate then shows or hides the icon from the job's state, or tints it when
 * overrideIconVisibility is set. OnPlayerClicked collects the job's amount. On the town HUD it
 * plays a gather effect; otherwise it queues outpost drops of up to 50 each, then raises a
 * substate trigger and onResourceDropsCreated.
 */
using System;
using UnityEngine;

[ValidGameModes(GameMode.SIEGE | GameMode.OUTPOST)]
public class CResourceCollectionViewDecorator : CViewEntityDecorator, CIInteractableDecorator
{
  public Vector3 iconBobAmount = new Vector3(0.0f, 0.25f, 0.0f);
  public Vector3 iconOffset = new Vector3(0.0f, -5f, 0.0f);
  public Vector3 iconScale = new Vector3(0.02f, 0.02f, 1f);
  public const int DropMaxAmount = 50;
  public const float DropInterval = 0.2f;
  public bool overrideIconVisibility;
  public GameObject iconObject;

  public bool CanClick
  {
    get
    {
      // Only true while the icon is shown, which ManagedUpdate ties to the job being ready.
      return this.iconObject.activeSelf;
    }
  }

  public bool ClickPassthrough
  {
    get
    {
      return false;
    }
  }

  public CResourceCollectionJob CollectionJob { get; protected set; }

  protected override bool RequireGameEntity
  {
    get
    {
      return true;
    }
  }

  public event CResourceCollectionViewDecorator.DropsCollectedDelegate onResourceDropsCreated;

  public event Action onResourceCollected;

  public CResourceCollectionViewDecorator(CViewEntity toDecorate)
    : base(toDecorate)
  {
  }

  public override void LoadFromBlueprint(CBlueprint blueprint)
  {
    if (DCGameManager.Instance.GameModeManager.IsGameMode(GameMode.OUTPOST))
    {
      float num = 0.05f;
      // Dividing the bob by the scale offsets the shrink applied to the icon: 0.25 / 0.05 = 5
      // local units, which a 0.05 scale brings back to 0.25.
      this.iconBobAmount = new Vector3(0.0f, 0.25f / num, 0.0f);
      this.iconOffset = new Vector3(0.0f, 5f, 0.0f);
      this.iconScale = new Vector3(num, num, 1f);
    }
    else
    {
      // In any other mode nothing is created and CollectionJob stays null, so ManagedUpdate and
      // OnPlayerClicked return without acting.
      if (!DCGameManager.Instance.GameModeManager.IsGameMode(GameMode.SIEGE))
        return;
      float num = 0.04f;
      // Same rule as the outpost branch: 1 / 0.04 = 25 local units, which a 0.04 scale brings back
      // to 1.
      this.iconBobAmount = new Vector3(0.0f, 1f / num, 0.0f);
      this.iconOffset = new Vector3(0.0f, 2f, 0.0f);
      this.iconScale = new Vector3(num, num, 1f);
    }
    this.CollectionJob = DCGameManager.Instance.Player.ResourceCollectionManager.GetCollectionJob(this.ViewEntity.GameEntity.Id);
    // Without a job no icon is built, which leaves the entity inert just as in an unsupported
    // mode.
    if (this.CollectionJob == null)
    {
      Debug.LogError((object) ("Server did not pass down a resource collection job for entityID: " + this.ViewEntity.GameEntity.Id));
      return;
    }
    string spriteRef = DCGameManager.Instance.MiscDataManager.GetDataManager<DCResourceTypesDataManager>().GetSpriteRef(this.CollectionJob.ResourceName);
    this.iconObject = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(spriteRef), this.ViewEntity.RootGameObject, this.iconOffset, Quaternion.identity);
    DCAttachPointAnchor componentInChildren1 = this.iconObject.GetComponentInChildren<DCAttachPointAnchor>();
    // When the prefab carries an anchor, the offset and scale go to it as its defaults; otherwise
    // they are set on the transform directly.
    if ((bool) ((UnityEngine.Object) componentInChildren1))
    {
      componentInChildren1.defaultPosition = this.iconOffset;
      componentInChildren1.defaultScale = this.iconScale;
    }
    else
    {
      this.iconObject.transform.localPosition = this.iconOffset;
      this.iconObject.transform.localScale = this.iconScale;
    }
    TweenPosition componentInChildren2 = this.iconObject.GetComponentInChildren<TweenPosition>(true);
    if ((bool) ((UnityEngine.Object) componentInChildren2))
      componentInChildren2.to = this.iconBobAmount;
    UIEventTrigger componentInChildren3 = this.iconObject.GetComponentInChildren<UIEventTrigger>();
    // A click on the icon is passed on to the interaction controller as a click on this entity.
    componentInChildren3.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.HandleIconClicked)));
    // The icon starts hidden; ManagedUpdate shows it once the job is ready.
    this.iconObject.SetActive(false);
    this.ViewEntity.GameEntity.onDestroyed += new CGameEntity.EntityDestroyDelegate(this.HandleEntityDestroyed);
  }

  public override void OnDecoratorsLoadedFromBlueprint()
  {
  }

  public override void ManagedUpdate()
  {
    if (this.CollectionJob != null && this.CollectionJob.ReadyToCollect)
    {
      // Without the override, this branch only makes the icon visible. With it, visibility is left
      // alone and the sprites are tinted red when the job is too full, white otherwise.
      if (!this.overrideIconVisibility)
      {
        if (this.iconObject.activeSelf)
          return;
        this.iconObject.SetActive(true);
      }
      else if (this.CollectionJob.TooFullToCollect)
      {
        UISprite[] componentsInChildren = this.iconObject.GetComponentsInChildren<UISprite>();
        int index1 = 0;
        for (int length = componentsInChildren.Length; index1 < length; ++index1)
          componentsInChildren[index1].color = Color.red;
      }
      else
      {
        UISprite[] componentsInChildren = this.iconObject.GetComponentsInChildren<UISprite>();
        int index1 = 0;
        for (int length = componentsInChildren.Length; index1 < length; ++index1)
          componentsInChildren[index1].color = Color.white;
      }
    }
    else
    {
      // The null check covers an icon that was never created. With the override set, the icon is
      // not hidden here.
      if (this.overrideIconVisibility || !((UnityEngine.Object) this.iconObject != (UnityEngine.Object) null) || !this.iconObject.activeSelf)
        return;
      this.iconObject.SetActive(false);
    }
  }

  public void OnPlayerClicked()
  {
    bool flag = false;
    // While the FTUE stage data has not completed QuestCollectComplete (for SOFT_1) or
    // CollectWoodComplete (for SOFT_2), the flag lets collection go ahead even when the job is not
    // ready.
    if (this.CollectionJob != null && ((!DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0>().QuestCollectComplete && this.CollectionJob.ResourceName == "SOFT_1") || !DCGameManager.Instance.MiscDataManager.GetDataManager<DCFTUEStageDataVersion3_0>().CollectWoodComplete && this.CollectionJob.ResourceName == "SOFT_2"))
      flag = true;
    if (this.CollectionJob == null || !this.CollectionJob.ReadyToCollect && !flag)
      return;
    int actualCollectableAmount = this.CollectionJob.ActualCollectableAmount;
    // A flagged collection with nothing available is raised to 1, so something is still collected
    // and shown.
    if (flag && actualCollectableAmount == 0)
      actualCollectableAmount = 1;
    if (actualCollectableAmount <= 0)
      return;
    // Splits the amount into drops of at most 50; the last drop takes the remainder. For 120: 3
    // drops, remainder 20, giving 50, 50, 20. For 100: 2 drops, remainder 0 becomes 50, giving 50,
    // 50.
    int num1 = (int) Math.Ceiling((double) ((float) actualCollectableAmount / 50f));
    int num2 = actualCollectableAmount % 50;
    int num3 = num2 == 0 ? 50 : num2;
    FixedMath.FixOrientedBounds fixOrientedBounds = (FixedMath.FixOrientedBounds) UnityUtils.CalculateTotalRenderBounds(this.ViewEntity.GameObject);
    // Drops use the entity's render bounds at half size.
    fixOrientedBounds.Size *= (FixedMath.Fix64) 0.5f;
    DCUITownHUD dcuiTownHud;
    // The town HUD path collects at once and raises onResourceCollected; elsewhere (the outpost)
    // the job only starts again, the resources display shows and the drops credit what they carry.
    if (DCGameManager.Instance.UIManager.TryGetScreen<DCUITownHUD>("TownHUD", out dcuiTownHud))
    {
      this.CollectionJob.DoCollect();
      if (this.onResourceCollected != null)
        this.onResourceCollected();
    }
    else
    {
      this.CollectionJob.DoCollect(false);
      DCUIOutpostEditHUD screen;
      if (DCGameManager.Instance.UIManager.TryGetScreen<DCUIOutpostEditHUD>("OutpostEditHUD", out screen))
        screen.resourcesDisplay.gameObject.SetActive(true);
    }
    // Drops are spaced 0.2 s apart; if the last drop would start after TownMode_MaxCollectionTime,
    // the spacing shrinks so that all drops fit in that time (for 21 drops in 2 s, 2 / 20 = 0.1 s).
    float num4 = 0.2f;
    // With one drop the left side is 0, so the division by num1 - 1 only runs with two or more
    // drops, as long as the maximum is not negative.
    if ((double) (num1 - 1) * (double) num4 > (double) DCGlobals.Settings.TownMode_MaxCollectionTime)
      num4 = DCGlobals.Settings.TownMode_MaxCollectionTime / (float) (num1 - 1);
    // dcuiTownHud is only set when the town HUD lookup above succeeded.
    if ((bool) ((UnityEngine.Object) dcuiTownHud))
    {
      Vector3 center = (Vector3) fixOrientedBounds.Center;
      Camera unityCamera = DCGameManager.Instance.ActiveCamera.UnityCamera;
      Vector3 viewportPoint = unityCamera.WorldToViewportPoint(center);
      // Projects the bounds centre from the game camera's viewport into the UI camera's world, so
      // the gather effect starts over the entity on screen. Zeroing z then puts it on the UI
      // plane.
      Vector3 worldPoint = NGUITools.FindCameraForLayer(CGlobals.UI_Root.layer).ViewportToWorldPoint(viewportPoint);
      worldPoint.z = 0.0f;
      // When the gather display calls back, two substate triggers are raised: one named after the
      // resource and one general.
      dcuiTownHud.resourcesDisplay.DisplayGather(this.CollectionJob.ResourceName, worldPoint, actualCollectableAmount, (Action) (() =>
      {
        DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent(this.CollectionJob.ResourceName + " DROP MAGNETIZATION FINISHED");
        DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent("DROP MAGNETIZATION COMPLETE");
      }));
      DCGameManager.Instance.Simulation.DropManager.TriggerResourceDropEvent(this.CollectionJob.ResourceName, actualCollectableAmount);
    }
    else
    {
      for (int index = 0; index < num1; ++index)
      {
        // Every drop but the last carries 50; the last carries num3.
        int num5 = index != num1 - 1 ? 50 : num3;
        DCDrop drop = (DCDrop) new DCOutpostResourceDrop(fixOrientedBounds, this.CollectionJob.ResourceName, num5);
        // Drop i is delayed i * num4, so with the 0.2 s spacing the third drop starts 0.4 s after
        // the first.
        DCGameManager.Instance.Simulation.DropManager.AddDrop(drop, (FixedMath.Fix64) (num4 * (float) index));
      }
    }
    // Raised on both paths, after the collection and effects have been set up.
    DCGameManager.Instance.GameModeManager.CurrentGameMode.CurrentSubstate.OnTriggerEvent("COLLECTING " + this.CollectionJob.ResourceName + " STARTED");
    if (this.onResourceDropsCreated == null)
      return;
    // Listeners get the drop count num1 on both paths, though only the outpost path creates
    // separate drops.
    this.onResourceDropsCreated(num1);
  }

  public void OnPlayerMoved()
  {
  }

  public void OnPlayerSelected()
  {
  }

  public void OnPlayerUnselected()
  {
  }

  protected void HandleIconClicked()
  {
    DCGameManager.Instance.EntityInteractionController.ForceClickEntity(this.ViewEntity);
  }

  protected void HandleEntityDestroyed(string id, bool immediate)
  {
    this.ViewEntity.GameEntity.onDestroyed -= new CGameEntity.EntityDestroyDelegate(this.HandleEntityDestroyed);
    // The icon is a child of the entity's root and is destroyed along with the entity's view.
    UnityEngine.Object.Destroy((UnityEngine.Object) this.iconObject);
  }

  /// <summary>
  /// Receives the number of 50-unit drops an amount was split into.
  /// </summary>
  public delegate void DropsCollectedDelegate(int dropCount);
}
