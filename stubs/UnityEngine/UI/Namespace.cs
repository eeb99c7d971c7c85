// Stand-in for UnityEngine.UI: the game names it in a `using` but uses none of its types. A namespace with no type in
// it does not exist in the built assembly, so it holds one internal placeholder type for that reason only.
namespace UnityEngine.UI
{
	internal static class NamespaceMarker { }
}
