// Stand-in of the host (IDE core) type HideFromScriptDocuAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Leaves the member out of the scripting API description.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class HideFromScriptDocuAttribute : Attribute
    {
    }
}
