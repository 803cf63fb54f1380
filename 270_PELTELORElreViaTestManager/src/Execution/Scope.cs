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
        [ReleasedEnumMember] TestRun = 3
    }
}
