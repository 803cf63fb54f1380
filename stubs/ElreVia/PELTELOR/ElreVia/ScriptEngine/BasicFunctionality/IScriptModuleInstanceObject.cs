// Stand-in of the host (IDE core) type IScriptModuleInstanceObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A module instance object as scripts see it (an extension of the project's object).</summary>
    public interface IScriptModuleInstanceObject : IScriptApplicationComposerObjectMarker
    {
        string name { get; }
        IExtendedObject<IScriptModule> module { get; }
        IList<IScriptModuleParameterInstance> parameters { get; }
        IList<IScriptModuleIoInstance> ios { get; }
        IList<IScriptModuleSlotInstance> slots { get; }
        IList<IScriptModuleInstRefInstance> inst_refs { get; }
        IScriptModuleToplevelInfoInstance toplevel_info { get; }
        IExtendedObject<IScriptObject> parent_instance { get; }
        IScriptModuleSlotInstance parent_slot { get; }
    }
}
