// Stand-in of the host (IDE core) type IAccessInfo2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>How and where a cross reference accesses its symbol.</summary>
    public interface IAccessInfo2 : IAccessInfo
    {
        ISourcePosition SourcePosition { get; }

        Guid ApplicationGuid { get; }

        /// <summary>The object of a message the access is reported under when it lies in no text (empty for a place in a text).</summary>
        Guid MessageGuid { get; }
    }
}
