// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ToplevelInfoW: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The toplevel information of a module instance opened to be changed: setting it changes the instance.</summary>
    public class ToplevelInfoW : IToplevelInfoW
    {
        readonly ModuleInstanceObject _instance;

        internal ToplevelInfoW(ModuleInstanceObject instance)
        {
            _instance = instance;
        }

        IToplevelInfo Current
        {
            get { return _instance.ToplevelInfo; }
        }

        public string GetTaskName(EStandardTask task)
        {
            return Current.GetTaskName(task);
        }

        public string HomeLocation
        {
            get { return Current.HomeLocation; }
        }

        public void SetHomeLocation(string stHome)
        {
            _instance.SetHomeLocation(stHome);
        }

        public void SetTaskName(EStandardTask task, string stTaskName)
        {
            _instance.SetTaskName(task, stTaskName);
        }
    }
}
