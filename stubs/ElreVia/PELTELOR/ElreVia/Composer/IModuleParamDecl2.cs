// Stand-in of the host's application composer (an IDE core plug-in) type IModuleParamDecl2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A parameter a module declares, second version: the variable of the module's function block it sets.</summary>
    public interface IModuleParamDecl2 : IModuleParamDecl
    {
        /// <summary>The variable (Variable := path;), relative to the module's function block.</summary>
        IInstanceAccess VarInstancePath { get; }

        /// <summary>The modifiers of the declaration (e.g. HIDE: not shown to the user).</summary>
        System.Collections.Generic.IEnumerable<string> Modifiers { get; }
    }
}
