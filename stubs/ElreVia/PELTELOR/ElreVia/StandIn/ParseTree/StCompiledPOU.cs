// Stand-in of the host (IDE core): a POU with its parse tree as the stand-in's language model gives it; not the real host.
using System;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A POU of the precompiled model with the parse tree of its structured text (there is no compiler: nothing is compiled).</summary>
    internal class StCompiledPOU : CompiledPOU, _ICompiledPOU
    {
        public StCompiledPOU(string stName, Guid objectGuid, StSequenceStatement parseTree)
            : base(stName, parseTree)
        {
            ObjectGuid = objectGuid;
        }

        public Guid ObjectGuid { get; }
    }
}
