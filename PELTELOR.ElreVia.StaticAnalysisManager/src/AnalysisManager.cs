// Written for this build: part of 089's own code that was not shipped (the state of the static analysis, Common.SAM).
namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    /// <summary>The state of the static analysis that the compile reads.</summary>
    internal class AnalysisManager
    {
        /// <summary>True while compiles run the static analysis and create its messages.</summary>
        public bool PerformStaticAnalysis { get; set; }

        /// <summary>True while the standard metrics command builds (metrics only, no messages).</summary>
        public bool ExecutingMetricsCommand { get; set; }

        /// <summary>Starts a run from a clean state: no metrics command is under way.</summary>
        public void Initialise()
        {
            ExecutingMetricsCommand = false;
        }
    }
}
