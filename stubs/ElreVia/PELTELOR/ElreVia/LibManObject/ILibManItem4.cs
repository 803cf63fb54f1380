// Stand-in of the host (IDE core) type ILibManItem4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library reference that loads within a resolution context (which caches resolutions while loading).</summary>
    public interface ILibManItem4 : ILibManItem3
    {
        Exception TryLoad(ILibraryResolutionContext ctx);

        Dictionary<string, IExpression> GetParameterValues(ILibraryResolutionContext ctx);
    }
}
