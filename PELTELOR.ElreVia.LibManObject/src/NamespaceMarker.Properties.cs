// Missing code of parts 146/180 (not shipped): the namespace PELTELOR.ElreVia.LibManObject.Properties, which a using line of the
// plug-in names; no type of it is used, so this internal marker, written for this build, is all it holds.
namespace PELTELOR.ElreVia.LibManObject.Properties
{
    internal static class NamespaceMarker
    {
    }
}
