// Stand-in of the host (IDE core) type IScriptModuleRepository: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The script object "modulerepository": the modules of the application composer and the module instances of the primary project.</summary>
    public interface IScriptModuleRepository
    {
        IList<IExtendedObject<IScriptObject>> get_toplevel_instances();
        IList<IExtendedObject<IScriptObject>> get_all_instances();
        IList<IExtendedObject<IScriptModule>> get_toplevel_modules();
        IList<IExtendedObject<IScriptModule>> get_all_modules();
        IExtendedObject<IScriptModule> find_module(string stQualifiedName);
        IExtendedObject<IScriptObject> add_toplevel_instance(string stInstanceName, IExtendedObject<IScriptModule> scriptMd);
    }
}
