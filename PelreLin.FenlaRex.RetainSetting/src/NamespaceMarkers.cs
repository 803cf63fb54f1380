// Written for this build (063's own missing code): namespaces that 063's using lines name (the persistent GVL updater
// sub-namespaces and the family's IntellisenseExtension.Imp); nothing of them is called, so internal markers are all they hold.
namespace PelreLin.FenlaRex.RetainSetting.PersistentGVLUpdater
{
    internal static class NamespaceMarker
    {
    }
}

namespace PelreLin.FenlaRex.RetainSetting.Validator.PersistentGVLUpdater
{
    internal static class NamespaceMarker
    {
    }
}

namespace PelreLin.FenlaRex.Core.IntellisenseExtension.Imp
{
    internal static class NamespaceMarker
    {
    }
}
