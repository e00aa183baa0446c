/*
 * Toggles a view's visibility and tints it with a UnityEngine Color.
 */
using UnityEngine;

public interface DCIActiveView
{
	void SetVisible(bool visible);

	void SetColor(Color color);
}
