using UnityEngine;

/// <summary>
/// The buttons shown for the selected entity: made from the strip prefab its view blueprint names
/// ("Interact Strip"), set up for it, and each shown while it is visible; none while nothing, or
/// an entity without a strip, is selected.
/// </summary>
public class DCUIInteractStrip : MonoBehaviour
{
	private CViewEntity owner;
	private GameObject strip;
	private CUIInteractStripButton[] buttons = new CUIInteractStripButton[0];

	private void Update()
	{
		CViewEntity selected = DCGameManager.Instance.EntityInteractionController.SelectedEntity;
		if (selected != owner)
		{
			Destroy(strip);
			buttons = new CUIInteractStripButton[0];
			owner = selected;
			string stripName;
			if (owner != null && owner.Blueprint != null && owner.Blueprint.TryGetDatum<string>("Interact Strip", out stripName))
			{
				strip = UnityUtils.InstantiateAsChild(CPrefabs.GetPrefab(stripName), gameObject);
				buttons = strip.GetComponentsInChildren<CUIInteractStripButton>(true);
				foreach (CUIInteractStripButton button in buttons)
				{
					button.Owner = owner;
					button.Setup();
				}
			}
		}
		foreach (CUIInteractStripButton button in buttons)
		{
			button.UpdateVisibility();
			button.gameObject.SetActive(button.IsVisible);
		}
	}
}
