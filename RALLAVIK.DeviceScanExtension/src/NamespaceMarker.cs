// Missing vendor code (compiled into 029): no part of this build uses a type of namespace RALLAVIK.DeviceScanExtension, but using lines of
// part 029 name it, so it must exist; this internal marker is all it holds until a part needs more.
namespace RALLAVIK.DeviceScanExtension
{
    internal static class NamespaceMarker
    {
    }
}
