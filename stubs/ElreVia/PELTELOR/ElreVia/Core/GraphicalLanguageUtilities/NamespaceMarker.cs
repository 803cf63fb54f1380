// Stand-in of the host (the namespace PELTELOR.ElreVia.Core.GraphicalLanguageUtilities): the host's utilities of the graphical languages; 141 imports it (the pin order it uses is its own GraphicalLanguagePinOrdering).
namespace PELTELOR.ElreVia.Core.GraphicalLanguageUtilities
{
    internal static class NamespaceMarker
    {
    }
}
