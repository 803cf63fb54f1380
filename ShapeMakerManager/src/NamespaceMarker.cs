// Namespace marker (ShapeMakerManager), written for this build: 166's project-constraints verifier names it in a using line and uses none
// of its types. Compiled into 166_Hadron.
namespace ShapeMakerManager
{
    internal static class NamespaceMarker
    {
    }
}
