// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.CmpAppForce: not the real host. No part of this build uses a type of it, but
// using lines name it (part 044's device converter), so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.CmpAppForce
{
    internal static class NamespaceMarker
    {
    }
}
