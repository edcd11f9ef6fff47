// Stand-in for the UnityEngine.UI and UnityEngine.Networking namespaces: imported by the scripts, nothing in them is used.
namespace UnityEngine.UI
{
	internal static class Imported { }
}

namespace UnityEngine.Networking
{
	internal static class Imported { }
}
