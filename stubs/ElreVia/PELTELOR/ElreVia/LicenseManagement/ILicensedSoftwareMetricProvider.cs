// Stand-in of the host (IDE core) type ILicensedSoftwareMetricProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>
    /// A plug-in that measures what a device's project uses of a licensed feature; the licensing manager creates one
    /// per device (Duplicate), initializes it and tells it of the relevant objects and of code changes.
    /// </summary>
    public interface ILicensedSoftwareMetricProvider : IDisplayableLicensedSoftwareMetricsItem
    {
        string Description { get; }

        ILicensedSoftwareMetricsCategory Category { get; }

        Icon Icon { get; }

        bool Available { get; }

        ulong Size { get; }

        IEnumerable<ILicensedSoftwareMetric> Metrics { get; }

        string Unit { get; }

        int SortOrder { get; }

        /// <summary>The object types whose changes the provider is told of.</summary>
        IEnumerable<Type> RelevantObjectTypes { get; }

        bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice);

        ILicensedSoftwareMetricProvider Duplicate();

        void Initialize(int iProjectHandle, Guid gdDevice);

        /// <summary>True when the figures changed.</summary>
        bool ObjectAdded(Guid gdObject, Guid gdParentObject);

        bool ObjectRemoved(Guid gdObject);

        bool ObjectRenamed(Guid gdObject);

        void CodeChanged(Guid gdApplication, bool bClean);
    }
}
