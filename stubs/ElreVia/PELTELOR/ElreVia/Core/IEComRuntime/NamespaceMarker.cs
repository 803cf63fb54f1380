// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.IEComRuntime: not the real host. No part of this build uses a type of it, but
// using lines name it (part 048), so it must exist; this internal marker is all it holds until a part needs more.
namespace PELTELOR.ElreVia.Core.IEComRuntime
{
    internal static class NamespaceMarker
    {
    }
}
