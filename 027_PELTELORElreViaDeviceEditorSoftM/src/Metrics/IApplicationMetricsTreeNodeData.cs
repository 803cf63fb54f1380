/*
 * Per-application node in a metrics tree: refreshes or clears its counts and exposes child
 * metrics, a unit and an optional size.
 */
using System.Collections.Generic;
using LM = PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{
    interface IApplicationMetricsTreeNodeData
    {
        void Update(bool bClear);

        IEnumerable<LM.ILicensedSoftwareMetric> Metrics { get; }

        string Unit { get; }
        ulong? Size { get; }
    }
}
