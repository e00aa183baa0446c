/// <summary>
/// Views a DCBlockedAreaGrid passed to Setup, with filter, toggle and flash calls.
/// </summary>
public interface DCIBlockedAreaView
{
	void Setup(DCBlockedAreaGrid blockedAreaGrid);

	void Cleanup();

	void SetFilter(BlockedFilterInfo info);

	void ResetFilter();

	void EnableBlockedArea(bool showBlockedArea);

	void FlashBlockedArea();
}
