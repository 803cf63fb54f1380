// Missing code of part 262 (not shipped), written for this build with only the members its callers use.
namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>An expected entry of a device directory: its type and name.</summary>
    public class DirectoryEntry
    {
        public DirEntryType Type { get; set; }

        public string Name { get; set; }
    }
}
