// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The flag byte of a table of contents entry.</summary>
    [Flags]
    internal enum TocEntryFlags : byte
    {
        None = 0,
        /// <summary>The section could not be written; its size is 0.</summary>
        Invalid = 0x01,
        /// <summary>The section was written, but some of its data could not be read.</summary>
        Incomplete = 0x02
    }
}
