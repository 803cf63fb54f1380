// Namespace marker (Waa.Forms; that folder is compiled into 194, so the marker sits here), written for this build: 166's
// of its types. Compiled into 166_Hadron.
namespace Waa.Forms
{
    internal static class NamespaceMarker
    {
    }
}
