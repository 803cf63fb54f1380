// Stand-in of the host (IDE core) type CrossReferenceService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The cross-reference service of the stand-in host (a system instance): plain positions, accesses and nodes.</summary>
    [TypeGuid("{51483AD7-2243-48C0-AF37-33ED3B240A4F}")]
    [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService")]
    public class CrossReferenceService : ICrossReferenceService2
    {
        public ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short nOffset, short nLength)
        {
            return new SourcePosition(nProjectHandle, objectGuid, nLineId, nOffset, nLength);
        }

        public IAccessInfo2 CreateAccessInfo(ISourcePosition position, AccessFlag access, Guid applicationGuid, Guid objectGuid)
        {
            return new AccessInfo(position, access, applicationGuid);
        }

        public ICrossReferenceNode CreateNode(string stName, IAccessInfo2 accessInfo, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType)
        {
            if (accessInfo == null)
                throw new ArgumentNullException("accessInfo");
            return new CrossReferenceNode(accessInfo);
        }
    }
}
