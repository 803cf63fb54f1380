// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleStandardTaskInfo: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A standard task a toplevel module declares: a section StandardTask : HIGH | MEDIUM | LOW in std.Toplevel (Name := task;).</summary>
    public class ModuleStandardTaskInfo : IModuleStandardTaskInfo
    {
        public ModuleStandardTaskInfo(EStandardTask task, string stName)
        {
            Task = task;
            Name = stName;
        }

        public EStandardTask Task { get; }

        public string Name { get; }

        public string Description { get; set; } = string.Empty;

        public EStdTaskFlags Flags { get; set; }
    }
}
