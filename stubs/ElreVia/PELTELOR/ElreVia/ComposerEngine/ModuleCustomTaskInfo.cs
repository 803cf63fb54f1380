// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleCustomTaskInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A task of its own a toplevel module declares: a section CustomTask : method in std.Toplevel (Priority := n; Interval := T#..;).</summary>
    public class ModuleCustomTaskInfo : IModuleCustomTaskInfo
    {
        public ModuleCustomTaskInfo(string stMethodName, int nPriority, TimeSpan interval)
        {
            MethodName = stMethodName;
            Priority = nPriority;
            Interval = interval;
        }

        public string MethodName { get; }

        public int Priority { get; }

        public TimeSpan Interval { get; }

        public EModuleCustomTaskFlags Flags { get; set; }
    }
}
