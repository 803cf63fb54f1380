// Stand-in of the host's application composer (an IDE core plug-in) type IModuleCustomTaskInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A task of its own a toplevel module declares (std.Toplevel: CustomTask : method name).</summary>
    public interface IModuleCustomTaskInfo
    {
        /// <summary>The method of the module's function block the task calls (the section's target).</summary>
        string MethodName { get; }

        int Priority { get; }

        TimeSpan Interval { get; }

        EModuleCustomTaskFlags Flags { get; }
    }
}
