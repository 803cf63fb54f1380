// Written for this build: marks the namespace XceedToolkitExtented.Controls.Wpf.Utils, which part 139's using lines name; no type of it is used.
namespace XceedToolkitExtented.Controls.Wpf.Utils
{
    internal static class NamespaceMarker
    {
    }
}
