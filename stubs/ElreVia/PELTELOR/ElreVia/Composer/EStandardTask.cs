// Stand-in of the host's application composer (an IDE core plug-in) type EStandardTask: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The standard tasks a toplevel module declares (std.Toplevel: StandardTask : HIGH | MEDIUM | LOW).</summary>
    public enum EStandardTask
    {
        High,
        Medium,
        Low,
        /// <summary>The same as <see cref="High"/> (002's spelling).</summary>
        STANDARD_TASK_HIGH = High,
        /// <summary>The same as <see cref="Medium"/> (002's spelling).</summary>
        STANDARD_TASK_MEDIUM = Medium,
        /// <summary>The same as <see cref="Low"/> (002's spelling).</summary>
        STANDARD_TASK_LOW = Low,
    }
}
