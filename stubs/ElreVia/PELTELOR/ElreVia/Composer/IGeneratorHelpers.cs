// Stand-in of the host's application composer (an IDE core plug-in) type IGeneratorHelpers: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Helpers of the composer for generators.</summary>
    public interface IGeneratorHelpers
    {
        /// <summary>
        /// The path of the function block instance of the module instance in the generated code: the instance names
        /// from its toplevel instance down to it, joined by dots (the toplevel instance is a global variable).
        /// </summary>
        string GetInstFBPath(IModuleRepository repository, IModuleInstance mi, bool bFromToplevel);

        /// <summary>The name of the function block as generated code names it (with its library's namespace, where it has one).</summary>
        string GetQualifiedFBName(int nProj, IDecl fb);

        /// <summary>The path of the module as seen from the project (its name, with the namespace of its library when it comes from one).</summary>
        string GetQualifiedModulePath(int nProj, IModule md);
    }
}
