// Stand-in of the host (IDE core) type InjectedInstanceAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Puts an instance of the type it marks into the scripting API.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class InjectedInstanceAttribute : AbstractInjectionAttribute
    {
        /// <summary>The instance, when known.</summary>
        public object Instance { get; set; }
    }
}
