// Stand-in of the host (IDE core) type _IContinueStatement: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IContinueStatement : _IStatement
    {
    }
}
