// Missing vendor code (TestManager.Serialization): no part of this build uses a type of it, but part 264's using
// lines name it, so it must exist; this internal marker (compiled into 264) is all it holds until a part needs more.
namespace TestManager.Serialization
{
    internal static class NamespaceMarker
    {
    }
}
