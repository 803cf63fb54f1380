// Stand-in of the host (IDE core) type VarDeclarationScope: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>The kind of a variable declaration section.</summary>
    public enum VarDeclarationScope
    {
        None,
        Local,
        Input,
        Output,
        InOut,
        Global,
        /// <summary>The same as <see cref="Global"/> (VAR_GLOBAL).</summary>
        VAR_GLOBAL = Global,
        Static,
        Temp,
        External,
        // Names 034 uses (added for this build).
        Config,
        // Names 173 uses (added for this build; explicit values, apart from the others).
        InputConfig = 10,
        /// <summary>A global variable in a list that is not persistent.</summary>
        GVLNonPersistent = 11,
        /// <summary>No scope (the identifier is no variable).</summary>
        Invalid = 12
    }
}
