// Stand-in for the game engine's UnityEngine namespace. The engine is the host that loads these
// plug-ins and is not on this machine; the plug-ins name the namespace and call nothing in it.
namespace UnityEngine
{
}
