// Stand-in of the host (IDE core) type _ILiteralExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _ILiteralExpression : _IExpression, ILiteralExpression
    {
        int Base { get; }
        bool Negative { get; }
        ulong ULongValue { get; }
        double RealValue { get; }
        string StringValue { get; }
    }
}
