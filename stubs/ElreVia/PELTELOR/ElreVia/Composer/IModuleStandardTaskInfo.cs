// Stand-in of the host's application composer (an IDE core plug-in) type IModuleStandardTaskInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A standard task a toplevel module declares.</summary>
    public interface IModuleStandardTaskInfo
    {
        /// <summary>The name of the task in the application's task configuration (Name := id;).</summary>
        string Name { get; }

        string Description { get; }

        EStdTaskFlags Flags { get; }
    }
}
