// Stand-in of the host (IDE core) type IScriptModuleRepository2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>The module repository of scripts, second version: slots, references, generation.</summary>
    public interface IScriptModuleRepository2 : IScriptModuleRepository
    {
        IList<IExtendedObject<IScriptModule>> get_compatible_modules(IScriptModuleSlot slot);
        IExtendedObject<IScriptObject> add_submodule_instance(string stInstanceName, IExtendedObject<IScriptModule> scriptMd, IScriptModuleSlotInstance scriptSlot, int index);
        IExtendedObject<IScriptObject> add_reference_instance(IExtendedObject<IScriptObject> scriptObj, IScriptModuleSlotInstance scriptSlot, int index);
        bool generate();
        bool scan_all_modules();
    }
}
