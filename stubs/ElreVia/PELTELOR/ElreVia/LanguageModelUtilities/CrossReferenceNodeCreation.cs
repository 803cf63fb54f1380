// Stand-in of the host (IDE core): the short ICrossReferenceService2.CreateNode overload, as an extension member (the interface has implementers without it).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>A cross-reference node of a name found by an exact search (no search kind, no occurrence filter).</summary>
    public static class CrossReferenceNodeCreation
    {
        extension(ICrossReferenceService2 service)
        {
            public ICrossReferenceNode CreateNode(string stName, IAccessInfo2 accessInfo, IVariable variable, ISignature signature)
            {
                return service.CreateNode(stName, accessInfo, variable, signature, CrossRefSearchType.None, CrossRefOccurence.None, CrossReferenceMatchType.ExactMatch);
            }
        }
    }
}
