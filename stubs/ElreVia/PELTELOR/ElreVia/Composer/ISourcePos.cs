// Stand-in of the host's application composer (an IDE core plug-in) type ISourcePos: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A position in an object of a project (of a message).</summary>
    public interface ISourcePos
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        long PositionId { get; }

        short Offset { get; }

        short Length { get; }
    }
}
