// Stand-in for vendor namespaces the game only imports (TouchScript, UITransition, manvscode, Stores): each needs to exist, nothing in them is used.
namespace TouchScript.Gestures { internal static class Imported { } }
namespace UITransition.Effect { internal static class Imported { } }
namespace manvscode.unity { internal static class Imported { } }
namespace manvscode.unity.utilities { internal static class Imported { } }
namespace manvscode.unity.examples { internal static class Imported { } }
namespace Stores { internal static class Imported { } }
