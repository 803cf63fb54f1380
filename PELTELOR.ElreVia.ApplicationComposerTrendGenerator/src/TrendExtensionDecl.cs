// Written for this build: 005's own class, the trend declaration of a module (not shipped), with the members its code calls.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>The trend recordings and variables a module declares (read-only lists).</summary>
    public class TrendExtensionDecl : ITrendExtensionDecl
    {
        public TrendExtensionDecl(IEnumerable<ITrendRecording> trendRecordings, IEnumerable<ITrendVariable> trendVariables)
        {
            TrendRecordings = new List<ITrendRecording>(trendRecordings).AsReadOnly();
            TrendVariables = new List<ITrendVariable>(trendVariables).AsReadOnly();
        }

        public string Id
        {
            get { return TrendExtensionDeclCreator.EXTENSION_DECL_ID; }
        }

        public IList<ITrendRecording> TrendRecordings { get; }

        public IList<ITrendVariable> TrendVariables { get; }
    }
}
