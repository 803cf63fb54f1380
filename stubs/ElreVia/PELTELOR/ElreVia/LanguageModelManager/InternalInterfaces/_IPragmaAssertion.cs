// Stand-in of the host (IDE core) type _IPragmaAssertion: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IPragmaAssertion : _IStatement
    {
        string ErrorOutput { get; }
        _IExpression Condition { get; }
    }
}
