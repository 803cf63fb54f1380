// Stand-in of the host (IDE core) type ISignature: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compiled POU, type or variable list of an application.</summary>
    public interface ISignature
    {
        Guid ObjectGuid { get; }

        bool GetFlag(SignatureFlag flag);
    }
}
