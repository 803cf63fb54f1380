// Stand-in of the host (IDE core) type IAutoNameService: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>Proposes instance names for boxes (function block calls) of a type.</summary>
    public interface IAutoNameService
    {
        string GetNameProposal(int nProjectHandle, Guid objectGuid, string stBoxType);
    }
}
