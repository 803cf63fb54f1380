/*
 * Holds one slave parsed from the topology reply: number and state as integers, identifiers and
 * address as raw text.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class EtherCATOnlineDevice
    {
        public int No { get; set; }
        public int ConnectorState { get; set; }
        public string VendorId { get; set; }
        public string ProductCode { get; set; }
        public string Address { get; set; }
    }
}
