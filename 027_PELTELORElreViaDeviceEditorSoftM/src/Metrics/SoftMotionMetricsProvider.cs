/*
 * Service entry point that builds a new SoftMotionMetrics for the requested application, so each
 * call reflects its current compile context.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using LM = PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{
    [TypeGuidAttribute("{8B2EAC8B-B4C6-4A00-967A-9E6F899FDFF9}")]
    public class SoftMotionMetricsProvider : ISoftMotionMetricsProvider
    {
        #region ISoftMotionMetricsProvider

        public ISoftMotionMetrics GetMetricsForApplication(Guid gdApp)
        {
            return new SoftMotionMetrics(gdApp);
        } 

        #endregion
    }
}
