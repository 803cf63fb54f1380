// Stand-in of the host (IDE core) type InjectedTypeAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Puts the type it marks into the scripting API.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, AllowMultiple = true)]
    public class InjectedTypeAttribute : AbstractInjectionAttribute
    {
    }
}
