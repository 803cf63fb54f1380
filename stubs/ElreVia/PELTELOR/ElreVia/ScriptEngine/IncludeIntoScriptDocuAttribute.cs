// Stand-in of the host (IDE core) type IncludeIntoScriptDocuAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Puts the member or type it marks into the scripting API description.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class IncludeIntoScriptDocuAttribute : Attribute
    {
    }
}
