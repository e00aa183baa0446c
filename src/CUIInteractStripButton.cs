using UnityEngine;

/// <summary>
/// One button of the interact strip, for the selected entity (Owner): the strip calls Setup once,
/// then UpdateVisibility each frame, and shows the button while IsVisible. Its UIButton runs
/// ClickEvent.
/// </summary>
public class CUIInteractStripButton : MonoBehaviour
{
	public CViewEntity Owner { get; set; }

	public bool IsVisible { get; protected set; }

	public virtual void Setup()
	{
	}

	public virtual void UpdateVisibility()
	{
		IsVisible = true;
	}

	/// <summary>
	/// The strip closes: nothing is selected any more.
	/// </summary>
	public virtual void ClickEvent()
	{
		DCGameManager.Instance.EntityInteractionController.Select(null);
	}

	protected virtual void Awake()
	{
		GetComponent<UIButton>().onClick.Add(new EventDelegate(ClickEvent));
	}
}
