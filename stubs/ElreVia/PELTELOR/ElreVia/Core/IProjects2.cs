// Stand-in of the host (IDE core) type IProjects2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjects2 : IProjects
    {
        /// <summary>Raised after a project was imported (the stand-in imports none, so it is never raised).</summary>
        event ProjectImportedEventHandler ProjectImported;
    }
}
