// Stand-in of the host (IDE core) type ICompileContextCommon: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What every compile context offers: its application and the signatures by object.</summary>
    public interface ICompileContextCommon
    {
        /// <summary>The application the context was compiled for (Guid.Empty for a library's).</summary>
        Guid ApplicationGuid { get; }

        ISignature GetSignature(Guid objectGuid);

        /// <summary>The signatures of the global variable lists.</summary>
        ISignature[] GVLSignatures { get; }

        /// <summary>The signatures below the object's (its methods, actions and properties); none when it has none.</summary>
        ISignature[] GetSubSignatures(Guid objectGuid);

        /// <summary>All signatures of the context.</summary>
        ISignature[] AllSignatures { get; }
    }
}
