// The namespaces of the game's shared libraries that some files import while calling nothing in
// them (the daily reward screen, the area projectiles and the projectile spawner).
namespace GarriBex.GameFlow
{
}

namespace TFCommon
{
}

namespace Velnonor.Client
{
}
