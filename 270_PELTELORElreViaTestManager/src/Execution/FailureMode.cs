using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>
    /// Values rise with how much of the run is abandoned, from a warning only up to the whole test
    /// run.
    /// </summary>
    public enum FailureMode
    {
        [ReleasedEnumMember] Warning = 0,
        [ReleasedEnumMember] AbortTestCase = 1,
        [ReleasedEnumMember] AbortTestCaseGroup = 2,
        [ReleasedEnumMember] AbortUnitTesting = 3,
        [ReleasedEnumMember] AbortTestRun = 4,
        /// <summary>The name 249 uses for a failure that is only reported (the run continues).</summary>
        [ReleasedEnumMember] Continue = Warning
    }
}
