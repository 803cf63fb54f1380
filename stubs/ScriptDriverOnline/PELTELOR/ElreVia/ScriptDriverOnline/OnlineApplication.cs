// Stand-in half of the host's online script driver plug-in (type OnlineApplication): compiled into part 159 beside its
// script object files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>An application as the online object of scripts sees it, bound to the script run that made it.</summary>
    internal class OnlineApplication : IScriptOnlineApplication
    {
        internal readonly IExtendedObject<IScriptObject> application;
        internal readonly ScriptExecutionEventArgs execution;

        internal OnlineApplication(IExtendedObject<IScriptObject> application, ScriptExecutionEventArgs execution)
        {
            this.application = application;
            this.execution = execution;
        }
    }
}
