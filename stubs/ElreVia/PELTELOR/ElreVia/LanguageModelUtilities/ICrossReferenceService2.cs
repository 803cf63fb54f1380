// Stand-in of the host (IDE core) type ICrossReferenceService2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Newer face of the cross-reference service.</summary>
    public interface ICrossReferenceService2 : ICrossReferenceService
    {
        /// <summary>A cross-reference node of the name at the access (of the variable in the signature, when given).</summary>
        ICrossReferenceNode CreateNode(string stName, IAccessInfo2 accessInfo, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);
    }
}
