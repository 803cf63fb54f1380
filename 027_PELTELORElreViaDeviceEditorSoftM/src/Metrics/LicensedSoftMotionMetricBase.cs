/*
 * Shared base for SoftMotion license metric providers and for the leaf metrics they display. The
 * provider base keeps an application tree collection, created in Initialize from the subclass's
 * CreateData factory. It forwards added, removed and renamed objects and code changes to that
 * collection and derives its total Size from it. Until Initialize runs, every forwarding call
 * returns false or null. Subclasses supply the product code, texts, icon and ordering. The leaf
 * base holds a description and a nullable size that subclasses set through Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using AO = PELTELOR.ElreVia.ApplicationObject;
using LM = PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Metrics
{
    public abstract class LicensedSoftMotionMetricProviderBase : LM.ILicensedSoftwareMetricProvider2
    {
        #region LM.ILicensedSoftwareMetricProvider

        public double ConversionFactor => SoftMotionMetricsCommon.CONVERSION_FACTOR;
        public bool SupportsObjectModified => false;
        public bool Available => true;

        public ulong Size
        {
            get
            {
                // The field is read once so the null test and the aggregation use the same
                // collection.
                var tree = _appTrees;
                // Sums Size over MetricsFlat with null counted as 0, e.g. sizes 5, null and 2 give
                // 7. Inactive licensing, or no Initialize yet, yields ulong.MaxValue.
                return  SoftMotionMetricsCommon.LicensingActive && tree != null
                    ? tree.MetricsFlat.Aggregate(0UL, (sum, m) => sum + (m.Size ?? 0))
                    : ulong.MaxValue;
            }
        }

        public IEnumerable<LM.ILicensedSoftwareMetric> Metrics => _appTrees?.Metrics;

        public void CodeChanged(Guid gdApplication, bool bClean)
        {
            _appTrees?.CodeChanged(gdApplication, bClean);
        }

        public void Initialize(int iProjectHandle, Guid gdDevice)
        {
            // Each call replaces the previous collection with a new one for this project and
            // device.
            _appTrees = new ApplicationTreeMetricsCollection<IApplicationMetricsTreeNodeData>(
                    iProjectHandle,
                    gdDevice,
                    CreateData);
        }

        public bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice)
        {
            // Reports every object as relevant, whatever the project, object or device.
            return true;
        }

        public bool ObjectAdded(Guid gdObject, Guid gdParentObject)
        {
            return _appTrees?.Add(gdObject) ?? false;
        }

        public bool ObjectModified(Guid gdObject)
        {
            return false;
        }

        public bool ObjectRemoved(Guid gdObject)
        {
            return _appTrees?.Remove(gdObject) ?? false;
        }

        public bool ObjectRenamed(Guid gdObject)
        {
            return _appTrees?.Rename(gdObject) ?? false;
        }

        public IEnumerable<Type> RelevantObjectTypes { get; } = new[] {typeof(AO.IApplicationObject)};

        #endregion

        internal abstract Func<Guid,IApplicationMetricsTreeNodeData> CreateData { get; }

        public abstract string UnitLicenseLimit { get; }
        public abstract uint ProductCode { get; }
        public abstract LM.ILicensedSoftwareMetricsCategory Category { get; }

        public abstract string Unit { get; }
        public abstract string Description { get; }
        public abstract Icon Icon { get; }
        // sortierung innerhalb der sortierung für kategorien
        public abstract int SortOrder { get; }
        public abstract LM.ILicensedSoftwareMetricProvider Duplicate();
        public abstract string GetMetricSizeToolTipText(bool bChildNode);

        #region Internals

        ApplicationTreeMetricsCollection<IApplicationMetricsTreeNodeData> _appTrees;

        #endregion
    }

    public abstract class LicensedSoftMotionMetricBase : LM.ILicensedSoftwareMetric
    {
        public LicensedSoftMotionMetricBase(string description)
        {
            Description = description;
        }

        public string Description { get; }
        /// <summary>
        /// Set only by a subclass's Update; null stands for a cleared or unlicensed count.
        /// </summary>
        public ulong? Size { get; protected set; }
        public string Unit => "";
        public Guid ObjectGuid => Guid.Empty;
        public IEnumerable<LM.ILicensedSoftwareMetric> SubMetrics => Enumerable.Empty<LM.ILicensedSoftwareMetric>();

        public abstract void Update(int num);
        public abstract Icon Icon { get; }
    }
}
