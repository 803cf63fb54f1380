/*
 * Reports licensed counts of axis groups and CNC interpolators, which share one license limit. The
 * provider supplies the product code, category, texts and icon to the license manager and gives
 * the base class a factory for per-application node data. On Update, each node counts instances
 * through SoftMotionMetrics, stores the clamped sum as its Size and passes the two separate counts
 * to child metrics. A clear request or an inactive SoftMotion licensing version sets node and
 * child sizes to null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using LM = PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{ 
    [TypeGuidAttribute("{422E0967-ACDC-4D72-9AD9-5D3AB81DE3BC}")]
    public class AxisGroupMetricProvider : LicensedSoftMotionMetricProviderBase
    {
        private class ApplicationMetricsTreeNodeData : IApplicationMetricsTreeNodeData
        {
            public static ApplicationMetricsTreeNodeData Create(Guid gdApplication)
            {
                return new ApplicationMetricsTreeNodeData(gdApplication); ;
            }

            readonly Guid _gdApplication;

            readonly AxisGroupMetrics _axisGroupMetrics = new AxisGroupMetrics(Strings.AxisGroups);
            readonly AxisGroupMetrics _cncInterpolatorMetrics = new AxisGroupMetrics(Strings.CNCInterpolators);

            private ApplicationMetricsTreeNodeData(Guid gdApplication)
            {
                _gdApplication = gdApplication;
            }

            #region IApplicationMetricsTreeNodeData

            public IEnumerable<LM.ILicensedSoftwareMetric> Metrics
            {
                get
                {
                    yield return _axisGroupMetrics;
                    yield return _cncInterpolatorMetrics;
                }
            }

            public string Unit
            {
                // A null Size is not equal to 1, so cleared nodes use the plural unit.
                get { return Size == 1 ? Strings.Instance : Strings.Instances; }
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
                // Size is the sum, unlike the axes provider's maximum: 3 axis groups and 2
                // interpolators give 5. A missing compile context clamps the sum to int.MaxValue.
                Size = (ulong)metrics.NumAxisGroupsAndCNCInterpolators;
                UpdateMetrics(metrics.NumAxisGroups, metrics.NumCNCInterpolators);
            }

            #endregion

            #region Internals

            private void ClearMetrics()
            {
                // Passing -1 makes AxisGroupMetrics.Update set both child sizes to null.
                UpdateMetrics(-1, -1);
            }

            private void UpdateMetrics(int numAxisGroups, int numCNCInterpolators)
            {
                _axisGroupMetrics.Update(numAxisGroups);
                _cncInterpolatorMetrics.Update(numCNCInterpolators);
            }

            #endregion
        }

        private class AxisGroupMetrics : LicensedSoftMotionMetricBase
        {
            public AxisGroupMetrics(string description) : base(description)
            { }

            /// <summary>
            /// Only a non-negative count under active licensing is stored; anything else leaves
            /// Size null.
            /// </summary>
            public override void Update(int num)
            {
                if (num >= 0 && SoftMotionMetricsCommon.LicensingActive)
                {
                    Size = (ulong)num;
                    return;
                }

                Size = null;
            }

            public override Icon Icon => SoftMotionMetricsCommon.AxisGroupIcon;
        }

        #region ILicensedSoftwareMetricProvider

        public override uint ProductCode => SoftMotionMetricsCommon.ProductCodes.AXIS_GROUPS;

        public override string UnitLicenseLimit => Strings.NumberOfAxisGroupsAndCNCInterpolators;

        public override LM.ILicensedSoftwareMetricsCategory Category { get; } =
            new SoftMotionMetricsCategory(SoftMotionMetricsCommon.SortOrder.AXIS_GROUPS_INDEX);

        /// <summary>
        /// The base Size is ulong.MaxValue while licensing is inactive, which selects the plural
        /// unit.
        /// </summary>
        public override string Unit => Size == 1 ? Strings.Instance : Strings.Instances;
        public override string Description => Strings.NumberOfAxisGroupsAndCNCInterpolators;
        public override Icon Icon => SoftMotionMetricsCommon.AxisGroupIcon;

        // sortierung innerhalb der sortierung für kategorien
        public override int SortOrder => 1;

        /// <summary>
        /// Returns a new provider that has no application tree until Initialize is called on it.
        /// </summary>
        public override LM.ILicensedSoftwareMetricProvider Duplicate()
        {
            return new AxisGroupMetricProvider();
        }

        #endregion
        /// <summary>
        /// Without active licensing the tooltip names the minimum SoftMotion version instead of
        /// explaining the summed count.
        /// </summary>
        public override string GetMetricSizeToolTipText(bool bChildNode)
        {
            return SoftMotionMetricsCommon.LicensingActive
                ? Strings.TheSumOfTheNumberOfAxisGroupsAndCNCInterpolators
                : string.Format(Strings.TheSoftMotionVersionHasToBeAtLeast, SoftMotionMetricsCommon.MinFeatureVersion);
        }

        /// <summary>
        /// Factory used by the base class's application tree collection, building one node data
        /// object per application GUID.
        /// </summary>
        internal override Func<Guid, IApplicationMetricsTreeNodeData> CreateData => ApplicationMetricsTreeNodeData.Create;
    }
}
