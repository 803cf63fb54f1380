// Written for this build: 005's own contract, the trend declaration of a module (read from its tre.Trend section) (not shipped), with the members its code calls.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>The trend recordings and variables a module declares.</summary>
    public interface ITrendExtensionDecl : IExtensionDecl
    {
        IList<ITrendRecording> TrendRecordings { get; }

        IList<ITrendVariable> TrendVariables { get; }
    }
}
