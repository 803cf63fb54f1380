// Written for this build: the part's sub-namespaces that using lines of 047 name but whose code was not shipped and no
// caller uses a type of; these internal markers are all they hold.
namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Dto
{
    internal static class NamespaceMarker
    {
    }
}

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Common.ViewModel
{
    internal static class NamespaceMarker
    {
    }
}
