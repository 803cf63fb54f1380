// Stand-in of the host (IDE core) type ISignatureAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISignatureAttribute
    {
    }
}
