// Stand-in for third-party packages the game only names in a `using` (no type of theirs is used).
// A namespace with no type in it does not exist in the built assembly, so `using` it would fail: each holds one
// internal placeholder type for that reason only.
namespace FullSerializer
{
	internal static class NamespaceMarker { }
}

namespace DarkArtsToolbox
{
	internal static class NamespaceMarker { }
}

namespace DA.Extensions
{
	internal static class NamespaceMarker { }
}

namespace DarkArtsStudios.ScreenshotCreator.Rendering
{
	internal static class NamespaceMarker { }
}

namespace PopcornFX
{
	internal static class NamespaceMarker { }
}

namespace Vectrosity
{
	internal static class NamespaceMarker { }
}
