// Stand-in of the host's application composer (an IDE core plug-in) type IModuleHelpers2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Helpers of the composer around modules and module instances, second version.</summary>
    public interface IModuleHelpers2 : IModuleHelpers
    {
        /// <summary>The instance names from the topmost instance down to the instance, separated by '/'.</summary>
        string GetInstancePath(IModuleInstance mi);

        /// <summary>Adds a toplevel instance of the module (its name made unique among the toplevel instances); Guid.Empty when the module is no toplevel module.</summary>
        System.Guid AddToplevelModule(string stInstanceName, IModule md);

        /// <summary>The path from the one instance to the other ('..' up, names down, separated by '/'); null when they lie in different projects.</summary>
        string GetRelativePath(IModuleInstanceObject mioFrom, IModuleInstanceObject mioTo);
    }
}
