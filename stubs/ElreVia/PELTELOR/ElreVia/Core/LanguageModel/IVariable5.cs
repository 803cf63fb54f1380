// Stand-in of the host (IDE core) type IVariable5: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariable5 : IVariable4
    {
        /// <summary>The object that messages about the variable name (Guid.Empty: the signature's).</summary>
        Guid MessageGuid { get; }

        /// <summary>Where the variable is used in the code of the POU with that precompile id.</summary>
        ICrossReference[] GetCrossReference(int nPrecompileId);
    }
}
