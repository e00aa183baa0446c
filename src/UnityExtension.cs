// The namespace of the game's engine extensions. The blueprint data files open it; nothing they
// use is in it yet.
namespace UnityExtension
{
}
