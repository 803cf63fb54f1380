// Stand-in of the host (IDE core) type IScope2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IScope2 : IScope
    {
        /// <summary>The signatures a name expression names.</summary>
        ISignature[] FindSignature(IExpression nameExpression);
    }
}
