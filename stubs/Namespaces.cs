// Stand-in for namespaces that files import and use nothing from: Facebook (the Facebook SDK), TouchScript.Gestures
// (TouchScript) and tk2dRuntime.TileMap (2D Toolkit's tile maps). A C# namespace exists only with a type in it: one
// internal placeholder class in each.
namespace Facebook { internal class Placeholder { } }

namespace TouchScript.Gestures { internal class Placeholder { } }

namespace tk2dRuntime.TileMap { internal class Placeholder { } }
