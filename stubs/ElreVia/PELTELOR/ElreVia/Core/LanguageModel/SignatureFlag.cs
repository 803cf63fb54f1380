// Stand-in of the host (IDE core) type SignatureFlag: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Flags of a signature (a compiled POU, type or list).</summary>
    public enum SignatureFlag
    {
        LibraryTask,
        FunctionReturnVariableIsClass,
        ImplicitVariable,
        /// <summary>An alias type whose target still has to be looked up.</summary>
        TO_BE_RESOLVED,
        CallAfterInitOnlineChange,
        /// <summary>The signature is an enumeration type.</summary>
        EnumType,
        // Names 034 uses (added for this build).
        IsType,
        /// <summary>The called POU removes its parameters from the stack.</summary>
        CalleeRemovesParameters,
        /// <summary>The signature has attributes (pragmas).</summary>
        WithAttributes,
        // Name 063 uses (added for this build; next of the numbered members above): a list of persistent variables.
        PersistentVariable,
        // Names the input assistant (179) uses (added for this build; numbered apart).
        ALIAS = 0x100,
        BrowseVisible_LibDevice = 0x200,
        BrowseVisible_Products = 0x400,
        Container = 0x800,
        FunctionBlock = 0x1000,
        Hidden = 0x2000,
        Implicit = 0x4000,
        MethodInterfaceOnly = 0x8000,
        Opaque = 0x10000,
        POU = 0x20000,
        Package = 0x40000,
        Property = 0x80000,
        PropertyAccessor = 0x100000,
        SF_External = 0x200000,
        SF_Internal = 0x400000,
        SPECIFIC_CATEGORY = 0x800000,
        System = 0x1000000,
        VariableProxy = 0x2000000,
        Enum = EnumType,
        ENUM = EnumType,
        // Names 010 uses (added for this build): internal signatures, and instances of templates (numbered apart).
        XSIGNATUREFLAGINTERNAL = SF_Internal,
        XSIGNATUREFLAGTEMPLATEINST = 0x4000000,
        // Names 141 uses (added for this build; numbered apart).
        LIBRARY = 0x8000000,
        RETURN = 0x10000000,
        PROPERTY = Property,
        // Names 051 uses (added for this build; numbered apart): union and structure types.
        UNION = 0x20000000,
        STRUCT = 0x40000000,
        // The names 273 uses: no flag, and the structure flag.
        None = 0,
        Struct = STRUCT
    }
}
