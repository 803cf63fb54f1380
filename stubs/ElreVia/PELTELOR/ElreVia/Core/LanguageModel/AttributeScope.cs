// Stand-in of the host (IDE core) type AttributeScope: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Where an attribute may stand: on a variable, on a signature (of any kind), on a POU's signature.</summary>
    [Flags]
    public enum AttributeScope
    {
        Variable = 0x1,
        Signature = 0x2,
        PouSignature = 0x4,
    }
}
