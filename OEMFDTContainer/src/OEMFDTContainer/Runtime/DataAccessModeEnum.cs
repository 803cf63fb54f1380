// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>How the frame opens its catalogue or a project: read only or read and write (several spellings of one mode).</summary>
    public enum DataAccessModeEnum
    {
        DataAccessModeNotConfigured = 0,
        ReadOnly = 1,
        FDT_READ_ONLY = ReadOnly,
        ModeRead = ReadOnly,
        ReadWrite = 2,
        ReadWriteMode = ReadWrite,
        ModeReadWrite = ReadWrite,
        /// <summary>Read and write without loading the DTMs the data depends on.</summary>
        ReadWriteNoDependencies = 3
    }
}
