// Stand-in of the host (IDE core) type ILibManItem3: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library reference with values for the library's parameters.</summary>
    public interface ILibManItem3 : ILibManItem2
    {
        /// <summary>The values of the library's parameters, by name.</summary>
        Dictionary<string, IExpression> GetParameterValues();
    }
}
