// Stand-in of the host (IDE core) type IScriptApplicationComposerObjectMarker: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>What a script object of the application composer is (the flags scripts test on any object of a project).</summary>
    public interface IScriptApplicationComposerObjectMarker
    {
        bool is_module_instance_object { get; }
        bool is_module_reference_object { get; }
        bool is_module_declaration_object { get; }
    }
}
