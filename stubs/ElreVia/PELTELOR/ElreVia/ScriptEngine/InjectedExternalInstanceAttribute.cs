// Stand-in of the host (IDE core) type InjectedExternalInstanceAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Puts an instance of a type of another assembly into the scripting API (on the assembly).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class InjectedExternalInstanceAttribute : AbstractInjectionAttribute
    {
        public InjectedExternalInstanceAttribute(Type injectedType)
        {
            InjectedType = injectedType;
        }

        public Type InjectedType { get; }

        /// <summary>The instance, when known.</summary>
        public object Instance { get; set; }
    }
}
