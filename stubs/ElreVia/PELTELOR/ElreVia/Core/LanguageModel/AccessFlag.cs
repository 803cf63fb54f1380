// Stand-in of the host (IDE core) type AccessFlag: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>How a cross reference uses a symbol.</summary>
    public enum AccessFlag
    {
        /// <summary>
        /// No access flag (a name 079 uses, added for this build). Declared before DEF, which has the same value, so that
        /// Mono still prints that value as DEF.
        /// </summary>
        None = 0,
        /// <summary>Its declaration.</summary>
        DEF = 0,
        READ,
        WRITE,
        CALL,
        /// <summary>A use of a variable in an attribute of its POU (e.g. the pin order of a function block).</summary>
        CicEvOtIp,
        /// <summary>A use of a type as the declared type of a declaration.</summary>
        OtDeclaredType,
        /// <summary>The declaration of the symbol, as the cross references of the precompiled model mark it.</summary>
        IECWriterWAIT = 0x100,
        // Names 202 uses (added for this build; numbered apart).
        ReadAccess = 0x1000,
        WriteAccess = 0x1001,
        Create = 0x1002,
        Instance = 0x1003,
        Comment = 0x1004,
        // Names 079 uses (added for this build): how an expression accesses a variable, as flags (bits apart; None, above,
        // is no flag). In and Out are the directions of a parameter of an extracted function: a value written before the
        // selection flows in, one read after it flows out.
        Read = 0x10000,
        Write = 0x20000,
        Call = 0x40000,
        HardWrite = 0x80000,
        ACCESS_WRITEADDRESS = 0x100000,
        /// <summary>A mere occurrence of the name (in a comment or a string; the name 175's legacy view uses, added for this build).</summary>
        OCCURRENCE = 0x200000,
        In = Write,
        Out = Read
    }
}
