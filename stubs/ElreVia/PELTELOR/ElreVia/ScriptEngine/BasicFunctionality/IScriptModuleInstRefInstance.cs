// Stand-in of the host (IDE core) type IScriptModuleInstRefInstance: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An instance reference of a module instance: the instances it refers to.</summary>
    public interface IScriptModuleInstRefInstance : IScriptModuleInstRef
    {
        void set_connected_instances(IList<string> listInstances);
    }
}
