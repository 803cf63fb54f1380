// Written for this build: the namespace PelreLin.FenlaRex.Sdk.DeviceObject that 039's using lines name (a marker; no type of it is used).
namespace PelreLin.FenlaRex.Sdk.DeviceObject
{
    internal static class NamespaceMarker
    {
    }
}
