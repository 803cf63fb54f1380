// Namespace marker (CodeBase.IgnoreProviders), written for this build: 013's property-binding repository names it in a using line;
// the ignore-property providers it uses are CodeBase.DeviceBinding's. Compiled into 013_CodeBase.
namespace CodeBase.IgnoreProviders
{
    internal static class NamespaceMarker
    {
    }
}
