// Stand-in of the host (IDE core) type IPrecompileCrossReferenceNode: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>A cross reference found in the precompiled model; its messages go to the object named by MessageGuid.</summary>
    public interface IPrecompileCrossReferenceNode : ICrossReferenceNode
    {
        Guid MessageGuid { get; }
    }
}
