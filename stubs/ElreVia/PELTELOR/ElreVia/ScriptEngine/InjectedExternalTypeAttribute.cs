// Stand-in of the host (IDE core) type InjectedExternalTypeAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Puts a type of another assembly into the scripting API (on the assembly).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class InjectedExternalTypeAttribute : AbstractInjectionAttribute
    {
        public InjectedExternalTypeAttribute(Type injectedType)
        {
            InjectedType = injectedType;
        }

        public Type InjectedType { get; }
    }
}
