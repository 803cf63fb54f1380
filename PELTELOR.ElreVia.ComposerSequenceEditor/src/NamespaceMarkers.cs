// Written for this build: markers of namespaces that 004's using lines name (its resource classes, not shipped, held nothing else it uses).
namespace PELTELOR.ElreVia.ComposerSequenceEditor.Properties
{
    internal static class NamespaceMarker
    {
    }
}

namespace ComposerSequenceEditor.Properties
{
    internal static class NamespaceMarker
    {
    }
}

namespace PELTELOR.ElreVia.ModuleStepExtension
{
    internal static class NamespaceMarker
    {
    }
}
