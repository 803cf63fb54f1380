// Stand-in of the host (IDE core) type VarFlag: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The kind of a declaration block.</summary>
    [Flags]
    public enum VarFlag : long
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
        Tempory = Temp,
        VAR_FLAG_INOUT = InOut,
        VAR_FLAG_CONSTANT = Constant,
        // Names 034 uses (added for this build).
        IS_CONSTANT = Constant,
        TEMP_VAR = Temp,
        IS_INTERNAL = 0x8000,
        IS_PROTECTED = 0x10000,
        PRIVATE = 0x20000,
        PUBLIC = 0x40000,
        // Names 202 uses (added for this build).
        VarNone = 0,
        INPUT = Input,
        OUTPUT = Output,
        INOUT = InOut,
        RETAIN = Retain,
        // Names the input assistant (179) uses (added for this build).
        ALIAS = 0x80000,
        /// <summary>Made by a callback provider (e.g. of a library), not declared.</summary>
        FromCallback = 0x100000,
        /// <summary>Declared in the POU itself (not inherited).</summary>
        PouLocal = 0x200000,
        NAMESPACE_PREVIEW = 0x400000,
        /// <summary>The return value of a function or method.</summary>
        Return = 0x800000,
        In = Input,
        Out = Output,
        VarIn_Out = InOut,
        VAR_INPUT = Input,
        VAR_OUTPUT = Output,
        VAR_IN_OUT = InOut,
        VAR_GLOBAL = Global,
        VAR_STATIC = Static,
        Public = PUBLIC,
        Private = PRIVATE,
        Enum = EnumElement,
        // Names 141 uses (added for this build; numbered apart).
        ADVANCED_RETAIN = 0x1000000,
        DUMMY = 0x2000000,
        HIDDEN = 0x4000000,
        IS_INITONZERO = 0x8000000,
        IS_PARAM_BYVALUE = 0x10000000,
        LOCATED = 0x20000000,
        IS_PARAM_IN = Input,
        IS_PARAM_OUT = Output,
        IS_PARAM_INOUT = InOut,
        PERSISTENT = Persistent,
        // Names 015 uses (added for this build): a variable of a persistent variable list; a variable kept in memory over an
        // online change (numbered apart).
        GVL_Persistent = Persistent,
        MEMORYRETAIN = 0x40000000,
        // Names 062 uses (added for this build): a variable at a direct address (located); a variable the compiler adds itself.
        VARFLAG_AT_ADRESSED = LOCATED,
        VARFLAG_BUILTIN = 0x80000000,
        // Names 173 uses (added for this build): a variable of VAR_EXTERNAL, and an input of the configuration (the stand-in
        // precompiler sets neither: it reads VAR_EXTERNAL as a plain VAR).
        External = 0x100000000,
        InputConfig = 0x200000000,
        // The name 273 uses: a variable declared with the static attribute.
        AttributeStatic = 0x400000000,
        // Names 219 uses (added for this build; numbered apart): an instance of a function block, of a method; a variable the
        // system defines; a step of a function block; a constant referenced by a constant expression.
        FunctionBlock = 0x800000000,
        Method = 0x1000000000,
        SystemDefined = 0x2000000000,
        FB_STEP = 0x4000000000,
        CONSTANTEXPRREFERENCED = 0x8000000000,
        // The name 079 uses (added for this build; a bit apart): a read-only variable (the stand-in precompiler sets it for none).
        VAR_FLAG_READONLY = 0x10000000000
    }
}
