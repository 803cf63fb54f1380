// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The header of a loaded core dump.</summary>
    internal interface ICoreDumpHeader
    {
        bool MotorolaByteOrder { get; }

        bool CreatedHaltingOnBreakpoint { get; }

        Guid CodeId { get; }

        Guid DataId { get; }
    }
}
