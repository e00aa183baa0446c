using UnityEngine;

/// <summary>
/// Lays out the object's children; Reposition does it now, and alwaysUpdate does it each frame.
/// </summary>
public abstract class UILayoutBase : MonoBehaviour
{
	public bool alwaysUpdate;

	public abstract void Reposition();

	protected virtual void Update()
	{
		if (alwaysUpdate)
		{
			Reposition();
		}
	}
}

/// <summary>
/// Lays the active children out in a row, left to right, each its widget's width (plus spacing)
/// after the one before.
/// </summary>
public class UILayoutFlow : UILayoutBase
{
	public float spacing = 4f;

	public override void Reposition()
	{
		float x = 0f;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			child.localPosition = new Vector3(x, child.localPosition.y, child.localPosition.z);
			UIWidget widget = child.GetComponent<UIWidget>();
			x += (widget != null ? widget.width : 0) + spacing;
		}
	}
}
