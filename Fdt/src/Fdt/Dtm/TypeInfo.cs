// Missing vendor code (FDT interfaces), written for this build with only the members that parts 134 and 161 use; not the
// vendor's library.
namespace Fdt.Dtm
{
    /// <summary>
    /// The type of a DTM (what the frame can instantiate): the DTM's program id and the name, vendor and version of the
    /// device type. Stored with exported DTM data (its public properties are serialized).
    /// </summary>
    public class TypeInfo
    {
        public string ProgId { get; set; }

        public string Name { get; set; }

        public string Vendor { get; set; }

        public string Version { get; set; }
    }
}
