// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Frame.ImportExport
{
    /// <summary>The exported data of an FDT 1.2 DTM (its type names the DTM's program id; the data set is its parameter document).</summary>
    public class Fdt1DtmNode : DtmNode
    {
        /// <summary>The FDT version the DTM supports (e.g. "1.2.1").</summary>
        public string FdtVersion { get; set; }

        /// <summary>The DTM's description of the device type (FDT XML).</summary>
        public string DeviceTypeInfoXml { get; set; }
    }
}
