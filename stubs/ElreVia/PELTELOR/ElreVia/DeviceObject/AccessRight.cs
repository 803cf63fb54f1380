// Stand-in of the host (IDE core) type AccessRight: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>How a device parameter may be accessed (online or offline).</summary>
    public enum AccessRight
    {
        None,
        Read,
        Write,
        ReadWrite,
        /// <summary>Another name of "no access" (part 176's builder uses it).</summary>
        NoAccess = None,
        /// <summary>Read only (as the PROFIBUS plug-in names it).</summary>
        ReadOnly = Read,
        // Names 038 uses (added for this build): other names of the members above.
        READONLY = Read,
        READWRITE = ReadWrite,
        /// <summary>Not given (the description's default applies; the stand-in keeps none). Named by 022.</summary>
        Undefined = None,
        // Names 047 uses (added for this build): other names of the members above.
        ackNone = None,
        ackRead = Read,
        ackWrite = Write,
        ackRW = ReadWrite,
        // Names 046 uses (added for this build): other names of the members above.
        AllAccess = ReadWrite,
        Readonly = Read,
        // Names 023 uses (added for this build): the read and write bits of the rights.
        IsReadable = Read,
        IsWritable = Write
    }
}
