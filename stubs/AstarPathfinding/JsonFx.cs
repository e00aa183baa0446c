// Stand-in for the JsonFx serializer that the A* Pathfinding Project bundles (the library is absent here): the game's files name its namespace but call none of its members.
namespace Pathfinding.Serialization.JsonFx
{
	/// <summary>Reads JSON; the game reads its JSON through MiniJSON instead.</summary>
	public static class JsonReader
	{
	}
}
