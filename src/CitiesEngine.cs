// The namespaces of the engine the game is built on. Decorator files open them; nothing they use
// is in them yet.
namespace CitiesEngine
{
}

namespace CitiesEngine.Compilers
{
}
