// Stand-in of the host (IDE core) type IAdditionalCrossReferenceProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>
    /// A plug-in that adds cross references that the language model does not know (found by the host among the loaded
    /// plug-ins and asked on each search).
    /// </summary>
    public interface IAdditionalCrossReferenceProvider
    {
        IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = default(Guid));

        IEnumerable<ICrossReferenceNode> GetAdditionalCrossReferences(string stName, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication = default(Guid));
    }
}
