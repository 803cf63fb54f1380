// Stand-in of the host's application composer (an IDE core plug-in) type ILoggerPosObject: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A logged message's position in an object of a project.</summary>
    public interface ILoggerPosObject : ILoggerPos
    {
        int Project { get; }

        Guid ObjectGuid { get; }

        long Position { get; }

        short Length { get; }
    }
}
