// Stand-in of the host's application composer (an IDE core plug-in) type IEmbeddedVisuInfo2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A visualization to embed, second version: the application it lies in.</summary>
    public interface IEmbeddedVisuInfo2
    {
        Guid AppGuid { get; }
    }
}
