// Written for this build: marks the host namespace PELTELOR.ElreVia.UtilitiesObject that the configuration dialog's using lines name (no type of it is used).
namespace PELTELOR.ElreVia.UtilitiesObject
{
    internal static class NamespaceMarker
    {
    }
}
