// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm.Reporting
{
    /// <summary>A report the DTM makes itself, asked for by its id.</summary>
    public class ExecutableReport : ReportItem
    {
        public string ReportId { get; set; }
    }
}
