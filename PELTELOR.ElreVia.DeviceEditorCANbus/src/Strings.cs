// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (its string resources; the texts are in Strings.resx).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>The part's string resources (PELTELOR.ElreVia.DeviceEditorCANbus.Strings.resources).</summary>
    internal static class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorCANbus.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static string UpdateQueryKeepSettings
        {
            get { return ResourceManager.GetString("UpdateQueryKeepSettings", CultureInfo.CurrentUICulture); }
        }

        internal static string UpdateQueryDifferentIDs
        {
            get { return ResourceManager.GetString("UpdateQueryDifferentIDs", CultureInfo.CurrentUICulture); }
        }
    }
}
