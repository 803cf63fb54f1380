// Written for this build: 005's own contract, a source of the trend recordings and variables to generate (not shipped), with the members its code calls.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>Finds the trend recordings and variables of the module instances (e.g. from their declarations).</summary>
    public interface ITrendRecordingProvider
    {
        /// <summary>Logs what is wrong; false when something is.</summary>
        bool CheckTrendRecordingsAndVariables(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel);

        /// <summary>The recordings and variables of the instances, each for its instance and application.</summary>
        void GetTrendRecordingsAndTrendVariables(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, out ICollection<ITrendRecording> trendRecordings, out ICollection<ITrendVariable> trendVariables);
    }
}
