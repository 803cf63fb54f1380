/*
 * License metric category shown under the SoftMotion caption and icon, ordered by the sort index
 * its creator passes in.
 */
using System.Drawing;
using LM = PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{ 
    class SoftMotionMetricsCategory : LM.ILicensedSoftwareMetricsCategory
    {
        internal SoftMotionMetricsCategory(int sortIndex)
        {
            SortOrder = sortIndex;
        }

        public string Description => Strings.SoftMotion;
        public Icon Icon => SoftMotionMetricsCommon.SoftMotionIcon;

        public int SortOrder { get; }
    }
}
