// Stand-in for UnityEngine.Serialization and for the namespaces the game only imports (Networking, Android, Animations).
namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }

        public string oldName { get; }
    }
}

namespace UnityEngine.Networking
{
    // Keeps the namespace in existence for `using UnityEngine.Networking;`.
    internal static class NamespaceMarker { }
}

namespace UnityEngine.Android
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.Animations
{
    internal static class NamespaceMarker { }
}
