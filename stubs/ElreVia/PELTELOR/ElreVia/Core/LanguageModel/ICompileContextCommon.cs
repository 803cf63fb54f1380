// Stand-in of the host (IDE core) type ICompileContextCommon: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What every compile context offers: the signatures by object.</summary>
    public interface ICompileContextCommon
    {
        ISignature GetSignature(Guid objectGuid);
    }
}
