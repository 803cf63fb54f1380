// Stand-in of the host (IDE core) type ICrossReferenceService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>The cross-reference service (a system instance): makes the parts of cross-reference nodes.</summary>
    public interface ICrossReferenceService
    {
        /// <summary>A position in an object's text: the line (by id), the offset in the line and the length.</summary>
        ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short? nOffset, short nLength);

        IAccessInfo2 CreateAccessInfo(ISourcePosition position, AccessFlag access, Guid applicationGuid, Guid objectGuid);

        /// <summary>The places in the code of the application (its POUs) that name the searched text (e.g. a direct address).</summary>
        System.Collections.Generic.IEnumerable<ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(string stSearch, string stScope, Guid objectGuid,
            CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid applicationGuid);
    }
}
