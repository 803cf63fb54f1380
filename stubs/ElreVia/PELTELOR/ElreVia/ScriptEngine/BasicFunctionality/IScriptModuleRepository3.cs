// Stand-in of the host (IDE core) type IScriptModuleRepository3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The module repository of scripts, third version: generators and declarations.</summary>
    public interface IScriptModuleRepository3 : IScriptModuleRepository2
    {
        bool set_generator(string stGenGuid, bool bEnable);
        bool load_wildcard_setting(string stFileName);
        IExtendedObject<IScriptObject> create_module_declaration_object(string stDeclObjectName, string stDeclObjectText);
    }
}
