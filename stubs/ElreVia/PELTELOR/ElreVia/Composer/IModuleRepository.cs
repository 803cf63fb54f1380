// Stand-in of the host's application composer (an IDE core plug-in) type IModuleRepository: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The modules declared in the open projects.</summary>
    public interface IModuleRepository
    {
        /// <summary>The module of that path (its name, or namespace and name); null when there is none.</summary>
        IModule Find(string stModulePath);

        /// <summary>The modules that can be toplevel instances (they have a std.Toplevel section).</summary>
        System.Collections.Generic.IList<IModule> ToplevelModules { get; }

        System.Collections.Generic.IList<IModule> AllModules { get; }
    }
}
