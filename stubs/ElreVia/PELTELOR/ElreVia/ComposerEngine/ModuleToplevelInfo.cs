// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleToplevelInfo: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>What a module declares in its std.Toplevel section: its standard and custom tasks.</summary>
    public class ModuleToplevelInfo : IModuleToplevelInfo2
    {
        public ModuleToplevelInfo(IEnumerable<ModuleStandardTaskInfo> standardTasks, IEnumerable<IModuleCustomTaskInfo> customTasks)
        {
            StandardTasks = standardTasks.ToList();
            CustomTasks = customTasks.ToList();
        }

        public IList<ModuleStandardTaskInfo> StandardTasks { get; }

        public IModuleStandardTaskInfo GetStandardTaskinfo(EStandardTask task)
        {
            return StandardTasks.FirstOrDefault(t => t.Task == task);
        }

        public IEnumerable<IModuleCustomTaskInfo> CustomTasks { get; }

        /// <summary>DefaultHome := application; (null when not written).</summary>
        public string DefaultHome { get; set; }

        /// <summary>GVLName := name; (null when not written: the composer's).</summary>
        public string GVLName { get; set; }

        public IList<string> Pragmas { get; set; } = new List<string>();

        /// <summary>Decoupled := TRUE; the module's toplevel instances generate on their own also when referred to from a slot.</summary>
        public bool IsDecoupledModule { get; set; }
    }
}
