// Written for this build: part of the CANopen device editor's code that was not shipped with 113 (its string resources; the texts are in Strings.resx).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    /// <summary>The part's string resources (PELTELOR.ElreVia.DeviceEditorCANbusDevice.Strings.resources).</summary>
    internal static class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorCANbusDevice.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static string TreetableColumnRangeName
        {
            get { return ResourceManager.GetString("TreetableColumnRangeName", CultureInfo.CurrentUICulture); }
        }

        internal static string TreetableColumnCount
        {
            get { return ResourceManager.GetString("TreetableColumnCount", CultureInfo.CurrentUICulture); }
        }

        internal static string TreetableColumnDatatype
        {
            get { return ResourceManager.GetString("TreetableColumnDatatype", CultureInfo.CurrentUICulture); }
        }

        internal static string TreetableColumnIndex
        {
            get { return ResourceManager.GetString("TreetableColumnIndex", CultureInfo.CurrentUICulture); }
        }

        internal static string TreetableColumnForceNewPdo
        {
            get { return ResourceManager.GetString("TreetableColumnForceNewPdo", CultureInfo.CurrentUICulture); }
        }
    }
}
