// Stand-in of the host (IDE core) type EModuleCustomTaskFlags: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Flags of a custom task of a toplevel module.</summary>
    [System.Flags]
    public enum EModuleCustomTaskFlags
    {
        None = 0,
        /// <summary>All instances of the module share the task.</summary>
        Shared = 1,
        /// <summary>The task updates the instance's IOs.</summary>
        DoUpdateIOS = 2,
    }
}
