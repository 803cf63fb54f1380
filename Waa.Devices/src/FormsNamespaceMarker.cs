// Namespace marker (Waa.Forms), written for this build: 166's project-constraints verifier names it in a using line and
// uses none of its types (the Waa.Forms folder is compiled into 194, so the marker sits here). Compiled into 166_Hadron.
namespace Waa.Forms
{
    internal static class NamespaceMarker
    {
    }
}
