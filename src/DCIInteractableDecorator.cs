/// <summary>
/// Adds pick-up, drop and move callbacks to the base click and selection interface.
/// </summary>
public interface DCIInteractableDecorator : CIInteractableDecorator
{
	void OnPlayerPickedUp();

	void OnPlayerDrop();

	void OnPlayerMoved();
}
