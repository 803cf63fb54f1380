// Stand-in of the host (IDE core) type AccessFlag: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>How a cross reference uses a symbol.</summary>
    public enum AccessFlag
    {
        /// <summary>Its declaration.</summary>
        DEF,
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
        Comment = 0x1004
    }
}
