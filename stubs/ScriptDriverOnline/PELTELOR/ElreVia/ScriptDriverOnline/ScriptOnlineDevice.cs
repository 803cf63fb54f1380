// Stand-in half of the host's online script driver plug-in (type ScriptOnlineDevice): compiled into part 159 beside its
// script object files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>A device as the online object of scripts sees it, bound to the script run that made it.</summary>
    internal class ScriptOnlineDevice : IScriptOnlineDevice
    {
        private readonly IExtendedObject<IScriptObject> _device;
        internal readonly ScriptExecutionEventArgs execution;

        internal ScriptOnlineDevice(IExtendedObject<IScriptObject> device, ScriptExecutionEventArgs execution)
        {
            _device = device;
            this.execution = execution;
        }

        public IExtendedObject<IScriptObject> device
        {
            get { return _device; }
        }
    }
}
