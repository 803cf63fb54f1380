// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.LanguageModelUtilities): the using lines of 141 name it; no type of it is used.
namespace PELTELOR.ElreVia.Core.LanguageModelUtilities
{
    internal static class NamespaceMarker
    {
    }
}
