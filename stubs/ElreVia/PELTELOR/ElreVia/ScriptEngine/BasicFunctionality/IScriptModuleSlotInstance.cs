// Stand-in of the host (IDE core) type IScriptModuleSlotInstance: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A slot of a module instance: the instances connected to it.</summary>
    public interface IScriptModuleSlotInstance : IScriptModuleSlot
    {
        IList<IExtendedObject<IScriptObject>> connected_sub_modules { get; }
        IList<IExtendedObject<IScriptObject>> connected_ref_modules { get; }
    }
}
