// Stand-in of the host (IDE core) type CompiledPOUFlags: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    [Flags]
    public enum CompiledPOUFlags
    {
        None = 0,
        IsCodePOU = 0x01,
        IsDataType = 0x02,
        InitOnOnlineChange = 0x04,
        /// <summary>The code generator lists the POU's local data (a system entry: its prolog and epilog save more).</summary>
        ListLocalData = 0x08,
        // The name 219 uses (added for this build): a POU the user added to the compile.
        UserAddedToCompile = 0x10,
        // Names 016's older memory-area writer uses (added for this build): a POU of the fast task system, a task's terminate POU.
        FastsPOU = 0x20,
        TaskTerminate = 0x40
    }
}
