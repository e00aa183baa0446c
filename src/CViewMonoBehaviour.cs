using UnityEngine;

/// <summary>
/// A component of a view prefab that works with the view entity it belongs to: the view entity
/// initializes it once its decorators have loaded, and tells it before the view goes.
/// </summary>
public abstract class CViewMonoBehaviour : MonoBehaviour
{
	public CViewEntity ViewEntity { get; private set; }

	internal void Initialize(CViewEntity viewEntity)
	{
		ViewEntity = viewEntity;
		ViewEntityInitialized();
		viewEntity.onViewEntityDestroyed += HandleViewEntityDestroyed;
	}

	protected virtual void ViewEntityInitialized()
	{
	}

	protected virtual void ViewEntityToBeDestroyed(bool immediate)
	{
	}

	private void HandleViewEntityDestroyed(bool immediate)
	{
		ViewEntity.onViewEntityDestroyed -= HandleViewEntityDestroyed;
		ViewEntityToBeDestroyed(immediate);
	}
}
