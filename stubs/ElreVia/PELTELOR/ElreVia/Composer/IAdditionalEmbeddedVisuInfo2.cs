// Stand-in of the host's application composer (an IDE core plug-in) type IAdditionalEmbeddedVisuInfo2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A visualization to embed, with its application and the mapping of its frame variables.</summary>
    public interface IAdditionalEmbeddedVisuInfo2 : IAdditionalEmbeddedVisuInfo
    {
        Guid AppGuid { get; }

        IDictionary<string, string> FrameVariables { get; }
    }
}
