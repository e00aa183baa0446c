/// <summary>
/// Click and selection callbacks, plus two flags an implementer exposes for player input.
/// </summary>
public interface CIInteractableDecorator
{
	bool CanClick { get; }

	bool ClickPassthrough { get; }

	void OnPlayerClicked();

	void OnPlayerSelected();

	void OnPlayerUnselected();
}
