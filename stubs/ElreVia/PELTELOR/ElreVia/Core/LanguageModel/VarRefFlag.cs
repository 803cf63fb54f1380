// Stand-in of the host (IDE core) type VarRefFlag: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Properties of a variable reference.</summary>
    [Flags]
    public enum VarRefFlag
    {
        None = 0,
        /// <summary>The value comes from calling a function (on the controller).</summary>
        NeedsFunctionCallExecution = 1,
        /// <summary>The value shown is the return value of a function call.</summary>
        FunctionCallReturnValueUsed = 2,
        // Names 034 uses (added for this build).
        Constant = 4,
        VALIDITY_CHECKED_AND_INVALID = 8,
        // A name 020 uses (added for this build): the reference adds a variable the application does not declare yet.
        Add = 16
    }
}
