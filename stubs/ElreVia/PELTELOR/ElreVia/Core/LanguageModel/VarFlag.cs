// Stand-in of the host (IDE core) type VarFlag: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The kind of a declaration block.</summary>
    [Flags]
    public enum VarFlag
    {
        Var = 0x1,
        OutOrInOut = 0x2,
        GlobalVarList = 0x4,
        Input = 0x8,
        InOut = 0x10,
        Retain = 0x20,
        /// <summary>A local variable of a POU (on the calling stack).</summary>
        Local = 0x40,
        Output = 0x80,
        Constant = 0x100,
        EnumElement = 0x200,
        Global = 0x400,
        Persistent = 0x800,
        Static = 0x1000,
        Temp = 0x2000,
        EnumInit = 0x4000,
        // Other names of the members above. Keep them last: a member added after them would take an existing value.
        InputOnly = Input,
        OutputOnly = Output,
        Tempory = Temp
    }
}
