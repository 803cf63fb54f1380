// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm.Reporting
{
    /// <summary>A report a DTM can make (its label as the menu shows it).</summary>
    public class ReportItem
    {
        public string Label { get; set; }
    }
}
