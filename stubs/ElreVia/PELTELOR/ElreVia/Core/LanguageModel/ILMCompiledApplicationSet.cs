// Stand-in of the host (IDE core) type ILMCompiledApplicationSet: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The compiled code of an application: its signatures and their compiled POUs, by signature id.</summary>
    public interface ILMCompiledApplicationSet
    {
        IEnumerable<ISignature> SignatureSet { get; }

        System.Guid ApplicationGuid { get; }

        ICompiledPOU GetCompiledPOUById(int nSignatureId);

        ISignature GetSignatureById(int nSignatureId);
    }
}
