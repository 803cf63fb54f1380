// Stand-in of the host (IDE core) type _IErrorExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IErrorExpression : _IExpression
    {
    }
}
