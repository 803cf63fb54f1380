// Stand-in of the host (IDE core) namespace PELTELOR.ElreVia.Core.Trace: not the real host. No part of this build uses a type of it, but
// using lines name it (e.g. part 280), so it must exist; this internal marker is all it holds until a part needs more.
// Inside namespaces PELTELOR.ElreVia.Core.* the name Trace now means this namespace: write System.Diagnostics.Trace there.
namespace PELTELOR.ElreVia.Core.Trace
{
    internal static class NamespaceMarker
    {
    }
}
