// Written for this build: the AS-Interface plug-in's own texts of its helpers (not shipped); they are in Strings.resx.
namespace PELTELOR.ElreVia.DeviceEditorASInterface.Util
{
    internal static class Res
    {
        internal static string ErrorValueNotInRange { get { return Strings.ResourceManager.GetString("ErrorValueNotInRange"); } }

        internal static string DefaultASiSlaveName { get { return Strings.ResourceManager.GetString("DefaultASiSlaveName"); } }
    }
}
