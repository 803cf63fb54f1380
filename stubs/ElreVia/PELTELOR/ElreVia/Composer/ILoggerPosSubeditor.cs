// Stand-in of the host's application composer (an IDE core plug-in) type ILoggerPosSubeditor: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A logged message's position in an editor page of a module instance.</summary>
    public interface ILoggerPosSubeditor : ILoggerPos
    {
        Guid ModuleInstanceGuid { get; }

        Guid SubeditorGuid { get; }

        uint Position { get; }
    }
}
