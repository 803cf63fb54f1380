// Stand-in of the host (IDE core) type IScriptModuleRepository4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The module repository of scripts, fourth version.</summary>
    public interface IScriptModuleRepository4 : IScriptModuleRepository3
    {
        bool generate_and_login();
        void update_all_module_instances();
    }
}
