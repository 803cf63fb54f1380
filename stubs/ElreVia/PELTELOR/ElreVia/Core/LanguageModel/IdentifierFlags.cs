// Stand-in of the host (IDE core) type IdentifierFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What an identifier stands for.</summary>
    [Flags]
    public enum IdentifierFlags
    {
        None = 0,
        Variable = 1,
        Signature = 2
    }
}
