// Written for this build: 261's APEnvironment names the host namespace PELTELOR.ElreVia.Core.Action in a using line but uses none
// of its types. Declared in the host stand-in, that namespace would hide System.Action from the host's own code below
// PELTELOR.ElreVia.Core, so it is declared here, in this part only, by an internal marker.
namespace PELTELOR.ElreVia.Core.Action
{
    internal static class NamespaceMarker
    {
    }
}
