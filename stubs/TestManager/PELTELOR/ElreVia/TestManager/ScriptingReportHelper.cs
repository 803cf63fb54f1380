// Stand-in of the host's test manager plug-in (type ScriptingReportHelper): a plain replacement so the test drivers compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>The report helper that scripts get: each line goes to the report of the running execution, in the scope named.</summary>
    [TypeGuid("{AB9890F3-EAF2-43AC-80F0-0D865D51B3FE}")]
    public class ScriptingReportHelper : IScriptingReportHelper
    {
        public IExecutionContext ExecutionContext { get; set; }

        public void add_to_test_run(string msg) => Add(msg, Scope.TestRun);

        public void add_to_test_script(string msg) => Add(msg, Scope.TestScript);

        public void add_to_test_case(string msg) => Add(msg, Scope.TestCase);

        public void add_to_test_action(string msg) => Add(msg, Scope.TestAction);

        void Add(string msg, Scope scope)
        {
            ExecutionContext.ReportHelper.AddResultInformation(msg, scope);
        }
    }
}
