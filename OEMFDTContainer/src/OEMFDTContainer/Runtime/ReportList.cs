// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;
using Fdt.Dtm.Reporting;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The reports a DTM can make.</summary>
    public class ReportList
    {
        public ReportList(List<ReportItem> reports)
        {
            AvailableReports = reports ?? new List<ReportItem>();
        }

        public List<ReportItem> AvailableReports { get; private set; }
    }
}
