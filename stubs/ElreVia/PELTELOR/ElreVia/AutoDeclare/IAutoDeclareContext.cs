// Stand-in of the host (IDE core) type IAutoDeclareContext: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Where an object's text is parsed for auto-declaration: application, POU and action.</summary>
    public interface IAutoDeclareContext
    {
        Guid ApplicationGuid { get; }

        string PouName { get; }

        string ActionName { get; }
    }
}
