/*
 * Lists the states ITestDebugger.CurrentState reports, each with its number set explicitly, so
 * reordering the members does not change their values.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    public enum DebugState
    {
        [ReleasedEnumMember] Run = 0,
        [ReleasedEnumMember] Halt = 1,
        [ReleasedEnumMember] Step = 2,
        [ReleasedEnumMember] Continue = 3,
        [ReleasedEnumMember] Stop = 4,
        [ReleasedEnumMember] BP = 5
    }
}
