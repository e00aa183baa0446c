// The namespaces of the game's shared libraries that DCUIDailyRewardController imports; it calls
// nothing in them, so each holds only a marker to exist.
namespace GarriBex.GameFlow
{
	internal static class Marker
	{
	}
}

namespace TFCommon
{
	internal static class Marker
	{
	}
}
