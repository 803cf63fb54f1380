/*
 * Reports licensed axis counts for SoftMotion. The provider gives the license manager its product
 * code, category, texts and icon, and hands the base class a factory that builds one node data
 * object per application. On Update, each node builds a SoftMotionMetrics for its application and
 * stores the larger of the real and virtual axis counts as its Size. It then passes the separate
 * real and virtual counts to two child metrics. When the caller asks for a clear, or the
 * SoftMotion profile is below the licensing version, node and child sizes become null instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using LM = PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{
    [TypeGuidAttribute("{54C77D1A-7682-4E90-80A2-89CBFB8FC15D}")]
    public class AxesMetricProvider : LicensedSoftMotionMetricProviderBase
    {
        private class ApplicationMetricsTreeNodeData : IApplicationMetricsTreeNodeData
        {
            public static ApplicationMetricsTreeNodeData Create(Guid gdApplication)
            {
                return new ApplicationMetricsTreeNodeData(gdApplication); ;
            }

            readonly Guid _gdApplication;

            readonly AxesMetrics _realAxesMetrics = new AxesMetrics(Strings.RealAxes);
            readonly AxesMetrics _virtualAxesMetrics = new AxesMetrics(Strings.VirtualAxes);

            private ApplicationMetricsTreeNodeData(Guid gdApplication)
            {
                _gdApplication = gdApplication;
            }

            #region IApplicationMetricsTreeNodeData

            public IEnumerable<LM.ILicensedSoftwareMetric> Metrics
            {
                get
                {
                    yield return _realAxesMetrics;
                    yield return _virtualAxesMetrics;
                }
            }

            public string Unit
            {
                // A null Size compares unequal to 1, so a cleared node shows the plural unit.
                get { return Size == 1 ? Strings.Axis : Strings.Axes; }
            }

            public ulong? Size { get; private set; }

            public void Update(bool bClear)
            {
                if (bClear || !SoftMotionMetricsCommon.LicensingActive)
                {
                    Size = null;
                    ClearMetrics();
                    return;
                }

                var metrics = new SoftMotionMetrics(_gdApplication);
                // NumAxes is the maximum, not the sum: 4 real and 6 virtual axes give Size 6. With
                // no compile context both counts are int.MaxValue, which then becomes the Size.
                Size = (ulong)metrics.NumAxes;
                UpdateMetrics(metrics.NumRealAxes, metrics.NumVirtualAxes);
            }

            #endregion

            #region Internals

            private void ClearMetrics()
            {
                // -1 is the value that AxesMetrics.Update turns into a null Size.
                UpdateMetrics(-1, -1);
            }

            private void UpdateMetrics(int numRealAxes, int numVirtualAxes)
            {

                _realAxesMetrics.Update(numRealAxes);
                _virtualAxesMetrics.Update(numVirtualAxes);
            }

            #endregion
        }

        private class AxesMetrics : LicensedSoftMotionMetricBase
        {
            public AxesMetrics(string description) : base(description)
            { }

            public override void Update(int num)
            {
                // Negative input or inactive licensing leaves Size null; any count from 0 upward
                // is stored as is.
                if (num >= 0 && SoftMotionMetricsCommon.LicensingActive)
                {
                    Size = (ulong)num;
                    return;
                }

                Size = null;
            }

            public override Icon Icon => SoftMotionMetricsCommon.AxisIcon;
        }

        #region ILicensedSoftwareMetricProvider

        public override uint ProductCode => SoftMotionMetricsCommon.ProductCodes.AXES;

        public override string UnitLicenseLimit => Strings.NumberOfAxes;

        public override LM.ILicensedSoftwareMetricsCategory Category { get; } =
            new SoftMotionMetricsCategory(SoftMotionMetricsCommon.SortOrder.AXES_INDEX);

        public override string Unit => Size == 1 ? Strings.Axis : Strings.Axes;

        public override string Description => Strings.NumberOfAxes;

        public override Icon Icon => SoftMotionMetricsCommon.AxisIcon;

        // sortierung innerhalb der sortierung für kategorien
        public override int SortOrder => 0;

        public override LM.ILicensedSoftwareMetricProvider Duplicate()
        {
            return new AxesMetricProvider();
        }
        #endregion

        /// <summary>
        /// Inactive licensing replaces the explanation with a message naming the minimum SoftMotion
        /// version needed.
        /// </summary>
        public override string GetMetricSizeToolTipText(bool bChildNode)
        {
            return SoftMotionMetricsCommon.LicensingActive
                ? Strings.TheMaximumOfTheNumberOfRealAndVirtualAxes
                : string.Format(Strings.TheSoftMotionVersionHasToBeAtLeast, SoftMotionMetricsCommon.MinFeatureVersion);
        }

        /// <summary>
        /// Factory the base class hands to its application tree collection to build one node data
        /// object per application GUID.
        /// </summary>
        internal override Func<Guid, IApplicationMetricsTreeNodeData> CreateData => ApplicationMetricsTreeNodeData.Create;
    }
}
