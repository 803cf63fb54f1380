// Stand-in of the host (IDE core) type IStaticAnalysisParticipator: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A plug-in that computes static analysis results during a compile with static analysis on.</summary>
    public interface IStaticAnalysisParticipator
    {
        /// <summary>Adds its metric results of the last compile, by signature and metric guid.</summary>
        void AddMetricsResults(Dictionary<ISignature, Dictionary<Guid, IMetricResult>> results);
    }
}
