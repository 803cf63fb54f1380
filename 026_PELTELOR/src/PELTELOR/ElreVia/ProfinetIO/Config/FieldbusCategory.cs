/*
 * Supplies the fixed display data for the Fieldbus metrics category: its description text, an icon
 * loaded from embedded resources through the engine's resource manager, and a sort order of zero.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    public class FieldbusCategory : ILicensedSoftwareMetricsCategory, IDisplayableLicensedSoftwareMetricsItem
    {
        public string Description
        {
            get
            {
                return "Fieldbus";
            }
        }

        public Icon Icon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ProfinetIO.Resources.Master.ico");
            }
        }

        public int SortOrder
        {
            get
            {
                return 0;
            }
        }
    }
}
