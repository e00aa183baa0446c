/*
 * Shows an upgrade countdown over a building view. Entities named bldg_digsite_view share one
 * combo countdown widget through its static Instance, while every other entity gets its own
 * widget. The constructor hooks the game entity's upgrade start, cancel and complete events and
 * the view's destroy event. OnDecoratorsLoadedFromBlueprint restarts the countdown for an upgrade
 * already in progress. The destroy handler removes the widgets and every subscription.
 */
using System;
using UnityEngine;

[ValidGameModes(GameMode.SIEGE | GameMode.OUTPOST)]
public class CUpgradeViewDecorator : CViewEntityDecorator
{
  protected CUICountdownWidget CountdownWidget { get; set; }

  protected DCUIComboCountdownWidget DigsiteCountdownWidget { get; set; }

  protected override bool RequireGameEntity
  {
    get
    {
      return true;
    }
  }

  public CUpgradeViewDecorator(CViewEntity toDecorate)
    : base(toDecorate)
  {
    // The same name test in HandleUpgradeStarted picks which widget is driven.
    if (this.ViewEntity.EntityName == "bldg_digsite_view")
    {
      this.CreateDigsiteCountdownWidget();
    }
    else
    {
      this.CountdownWidget = UnityUtils.InstantiateAsChild<CUICountdownWidget>(CPrefabs.GetPrefab(CUICountdownWidget.prefabName), this.ViewEntity.RootGameObject, Vector3.zero, Quaternion.identity);
    }
    this.ViewEntity.onViewEntityDestroyed += new Action<bool>(this.HandleViewEntityDestroyed);
    this.ViewEntity.GameEntity.onUpgradeStarted += new CGameEntity.OnUpgradeStartedFunction(this.HandleUpgradeStarted);
    this.ViewEntity.GameEntity.onUpgradeCanceled += new Action(this.HandleUpgradeCanceled);
    this.ViewEntity.GameEntity.onUpgradeCompleted += new CGameEntity.OnUpgradeCompletedFunction(this.HandleUpgradeCompleted);
  }

  protected void CreateDigsiteCountdownWidget()
  {
    // The first digsite decorator creates the widget under its own root and publishes it; later
    // ones reuse it.
    if ((UnityEngine.Object) DCUIComboCountdownWidget.Instance == (UnityEngine.Object) null)
    {
      this.DigsiteCountdownWidget = UnityUtils.InstantiateAsChild<DCUIComboCountdownWidget>(CPrefabs.GetPrefab(DCUIComboCountdownWidget.prefabName), this.ViewEntity.RootGameObject, Vector3.zero, Quaternion.identity);
      DCUIComboCountdownWidget.Instance = this.DigsiteCountdownWidget;
    }
    else
      this.DigsiteCountdownWidget = DCUIComboCountdownWidget.Instance;
  }

  public override void LoadFromBlueprint(CBlueprint blueprint)
  {
  }

  public override void OnDecoratorsLoadedFromBlueprint()
  {
    base.OnDecoratorsLoadedFromBlueprint();
    CBuildingUpgradeJob buildingUpgradeJob = DCGameManager.Instance.Player.BuildingUpgradeManager.GetUpgradeJob(this.ViewEntity.GameEntity.Id);
    if (buildingUpgradeJob == null || !buildingUpgradeJob.UpgradeInProgress)
      return;
    // Passes the next level, but HandleUpgradeStarted reads start time and duration from the job
    // again rather than using the argument.
    this.HandleUpgradeStarted(buildingUpgradeJob.CurrentUpgradeLevel + 1);
  }

  public override void ManagedUpdate()
  {
  }

  protected void HandleUpgradeStarted(int nextLevel)
  {
    CBuildingUpgradeJob upgradeJob = DCGameManager.Instance.Player.BuildingUpgradeManager.GetUpgradeJob(this.ViewEntity.GameEntity.Id);
    if (this.ViewEntity.EntityName == "bldg_digsite_view")
    {
      // Called again so that a widget exists if Instance was cleared when a digsite view was
      // destroyed.
      this.CreateDigsiteCountdownWidget();
      this.DigsiteCountdownWidget.InitUpgradeMeter(upgradeJob.UpgradeStartTime, upgradeJob.UpgradeDuration, (Action) null);
    }
    else
      this.CountdownWidget.Init(upgradeJob.UpgradeStartTime, upgradeJob.UpgradeDuration, (Action) null);
  }

  protected void HandleUpgradeCanceled()
  {
    // Only one of the two widgets is set for a given entity, so at most one of these stops runs.
    if ((UnityEngine.Object) this.DigsiteCountdownWidget != (UnityEngine.Object) null)
      this.DigsiteCountdownWidget.UpgradeWidget.Stop();
    if (!((UnityEngine.Object) this.CountdownWidget != (UnityEngine.Object) null))
      return;
    this.CountdownWidget.Stop();
  }

  protected void HandleUpgradeCompleted(int newLevel)
  {
  }

  protected void HandleViewEntityDestroyed(bool immediate)
  {
    if ((UnityEngine.Object) this.DigsiteCountdownWidget != (UnityEngine.Object) null)
    {
      // Clearing Instance before the destroy lets the next CreateDigsiteCountdownWidget call build
      // a fresh widget.
      DCUIComboCountdownWidget.Instance = (DCUIComboCountdownWidget) null;
      UnityEngine.Object.DestroyImmediate((UnityEngine.Object) this.DigsiteCountdownWidget.gameObject);
    }
    if ((UnityEngine.Object) this.CountdownWidget != (UnityEngine.Object) null)
    {
      UnityEngine.Object.Destroy((UnityEngine.Object) this.CountdownWidget.gameObject);
    }
    // Removes all four subscriptions made in the constructor.
    this.ViewEntity.onViewEntityDestroyed -= new Action<bool>(this.HandleViewEntityDestroyed);
    this.ViewEntity.GameEntity.onUpgradeStarted -= new CGameEntity.OnUpgradeStartedFunction(this.HandleUpgradeStarted);
    this.ViewEntity.GameEntity.onUpgradeCanceled -= new Action(this.HandleUpgradeCanceled);
    this.ViewEntity.GameEntity.onUpgradeCompleted -= new CGameEntity.OnUpgradeCompletedFunction(this.HandleUpgradeCompleted);
  }
}
