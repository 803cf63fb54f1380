// Stand-in of the host's application composer (an IDE core plug-in) type IModuleToplevelInfo: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>What a module declares for its use as toplevel instance (its std.Toplevel section): its tasks.</summary>
    public interface IModuleToplevelInfo
    {
        /// <summary>The standard task of that kind; null when the module declares none.</summary>
        IModuleStandardTaskInfo GetStandardTaskinfo(EStandardTask task);

        IEnumerable<IModuleCustomTaskInfo> CustomTasks { get; }

        /// <summary>The application a new toplevel instance generates into (DefaultHome := name;); null when none is written.</summary>
        string DefaultHome { get; }

        /// <summary>The GVL the toplevel instance is declared in (GVLName := name;); null: the composer's.</summary>
        string GVLName { get; }

        IList<string> Pragmas { get; }
    }
}
