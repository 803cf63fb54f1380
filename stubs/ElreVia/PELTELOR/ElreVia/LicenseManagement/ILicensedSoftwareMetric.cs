// Stand-in of the host (IDE core) type ILicensedSoftwareMetric: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>One row of the licensed software metrics view (a figure and its unit), possibly with child rows.</summary>
    public interface ILicensedSoftwareMetric
    {
        string Description { get; }

        Icon Icon { get; }

        /// <summary>The figure, or null when there is none to show.</summary>
        ulong? Size { get; }

        string Unit { get; }

        /// <summary>The object the row stands for, or Guid.Empty.</summary>
        Guid ObjectGuid { get; }

        IEnumerable<ILicensedSoftwareMetric> SubMetrics { get; }
    }
}
