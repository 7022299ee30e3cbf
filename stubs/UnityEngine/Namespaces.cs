// Plain stand-in for Unity's engine: namespaces that the scripts name in using directives only. A namespace needs one
// type to exist, so each holds an empty marker.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Purchasing
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    internal static class NamespaceMarker
    {
    }
}
