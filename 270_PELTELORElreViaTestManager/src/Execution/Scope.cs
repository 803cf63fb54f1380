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
        [ReleasedEnumMember] Execution = TestAction
    }
}
