using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>
    /// Scopes run from the narrowest, a single action, to the widest, the whole run.
    /// </summary>
    public enum Scope
    {
        [ReleasedEnumMember] TestAction = 0,
        [ReleasedEnumMember] TestCase = 1,
        [ReleasedEnumMember] TestScript = 2,
        [ReleasedEnumMember] TestRun = 3,
        /// <summary>
        /// The scope of the running step; the name 256 and 264 use (259's copy of the same report line says
        /// TestAction), and the scope of a report line given without one.
        /// </summary>
        [ReleasedEnumMember] Execution = TestAction,
        /// <summary>The names 257 and 260 use for the case, script and run scopes.</summary>
        [ReleasedEnumMember] Group = TestCase,
        [ReleasedEnumMember] Test = TestCase,
        [ReleasedEnumMember] TestSequence = TestScript,
        [ReleasedEnumMember] Document = TestRun,
        /// <summary>A report line of its own, outside the scopes above (262 gives its transfer table with it).</summary>
        [ReleasedEnumMember] NoCopySkin = 4,
        /// <summary>The names 254 uses: the script (sequence) scope, and the running command's (step's) scope.</summary>
        [ReleasedEnumMember] Sequence = TestScript,
        [ReleasedEnumMember] Command = TestAction,
        /// <summary>The name 255 uses for the scope of the whole test execution (the run); its cached script engines live that long.</summary>
        [ReleasedEnumMember] TestExecution = TestRun,
        /// <summary>The names 256 uses: the running object's (step's) scope, the compile (script) scope and the global (run) scope.</summary>
        [ReleasedEnumMember] CurrObject = TestAction,
        [ReleasedEnumMember] Compile = TestScript,
        [ReleasedEnumMember] Global = TestRun,
        /// <summary>The name 259 uses for the scope an external process started by a step lives in until the run ends.</summary>
        [ReleasedEnumMember] Target = TestRun,
        /// <summary>The name 247 uses for the scope of a test script (the suite of test cases it runs).</summary>
        [ReleasedEnumMember] TestSuite = TestScript
    }
}
