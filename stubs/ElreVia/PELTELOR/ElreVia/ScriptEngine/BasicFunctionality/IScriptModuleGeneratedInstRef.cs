// Stand-in of the host (IDE core) type IScriptModuleGeneratedInstRef: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>An instance reference the device generator makes.</summary>
    public interface IScriptModuleGeneratedInstRef
    {
        string inst_ref_id { get; }
        string parent_id { get; }
        string demanded_description { get; }
        IList<string> demanded_properties { get; }
    }
}
