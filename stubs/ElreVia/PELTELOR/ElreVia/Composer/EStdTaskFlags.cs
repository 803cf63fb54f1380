// Stand-in of the host (IDE core) type EStdTaskFlags: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Flags of a standard task of a toplevel module (std.Toplevel: StandardTask sections).</summary>
    [System.Flags]
    public enum EStdTaskFlags
    {
        None = 0,
        /// <summary>The task updates the instance's IOs.</summary>
        DoUpdateIOS = 1,
        /// <summary>The task is created in the task configuration when it is missing.</summary>
        CreateIfMissing = 2,
        /// <summary>The instance cannot name another task for it.</summary>
        ReadOnly = 4,
    }
}
