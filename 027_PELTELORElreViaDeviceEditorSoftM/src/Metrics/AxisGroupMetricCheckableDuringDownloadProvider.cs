/*
 * Supplies the count of axis groups and CNC interpolators that is checked against the license when
 * an application is downloaded. GetMetricForApplication counts instances through SoftMotionMetrics
 * and returns them under the axis group product code. If licensing is not active, the count is
 * accepted only when it is zero; otherwise an invalid metric is returned instead.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{
    // The host's download licence check lives in Core.Online.OnlineManager; this alias keeps the name from
    // resolving to the OnlineManager plug-in's namespace (PELTELOR.ElreVia.OnlineManager) first.
    using OnlineManager = PELTELOR.ElreVia.Core.Online.OnlineManager;

    [TypeGuidAttribute("{8ADC5BA1-E618-4C1F-B985-7B77ED10EF96}")]
    public class AxisGroupMetricCheckableDuringDownloadProvider : OnlineManager.ILicensedSoftwareMetricCheckableDuringDownloadProvider
    {
        class AxisGroupMetricCheckableDuringDownload : OnlineManager.ILicensedSoftwareMetricCheckableDuringDownload
        {
            public AxisGroupMetricCheckableDuringDownload(long value)
            {
                Value = value;
            }

            #region ILicensedSoftwareMetricCheckableDuringDownload

            public int ProductCode => SoftMotionMetricsCommon.ProductCodes.AXIS_GROUPS;
            public long Value { get; }
            public uint ConversionFactor => SoftMotionMetricsCommon.CONVERSION_FACTOR;

            #endregion
        }

        #region ILicensedSoftwareMetricCheckableDuringDownloadProvider

        public OnlineManager.ILicensedSoftwareMetricCheckableDuringDownload GetMetricForApplication(int iProjectHandle, System.Guid gdApp)
        {
            var metrics = new SoftMotionMetrics(gdApp);
            // Example: with licensing inactive and 2 groups this is false, so the invalid metric
            // with product code -1 and Value long.MaxValue is returned. With 0 instances the real
            // metric is returned.
            var noInvalidMetrics = SoftMotionMetricsCommon.LicensingActive || metrics.NumAxisGroupsAndCNCInterpolators == 0;

             return noInvalidMetrics
                ? new AxisGroupMetricCheckableDuringDownload(metrics.NumAxisGroupsAndCNCInterpolators)
                : new InvalidMetricCheckableDuringDownload() as OnlineManager.ILicensedSoftwareMetricCheckableDuringDownload;
        }

        public void Initialize(bool firstCall) { }

        #endregion
    }
}
