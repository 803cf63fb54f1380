// Stand-in of the host (IDE core) type IWStringType: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IWStringType : IType
    {
        /// <summary>The length of the WSTRING as declared (null when none is given).</summary>
        IExpression LengthExpression { get; }
    }
}
