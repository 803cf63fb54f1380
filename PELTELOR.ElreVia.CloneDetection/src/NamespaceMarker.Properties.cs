// Missing code of part 010 (clone detection), written for this build: the namespace PELTELOR.ElreVia.CloneDetection.Properties that a using line names (the plug-in's resource class stands in PELTELOR.ElreVia.CloneDetection).
namespace PELTELOR.ElreVia.CloneDetection.Properties
{
    internal static class NamespaceMarker
    {
    }
}
