// Stand-in of the host's application composer (an IDE core plug-in) type IModuleParamDecl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A parameter a module declares (a section Param in std.Parameters; its target is the parameter's id).</summary>
    public interface IModuleParamDecl
    {
        string Id { get; }

        /// <summary>The value the parameter has when the instance sets none (Default := literal;), as written; null when none.</summary>
        string InitialValue { get; }

        /// <summary>The name shown (Name := "..."; else the id).</summary>
        string Name { get; }

        string Description { get; }

        /// <summary>The IEC type of the parameter's variable.</summary>
        string Type { get; }

        /// <summary>The path of the parameter's variable in the function block, as written.</summary>
        string VarPath { get; }
    }
}
