// Stand-in of the host (IDE core) type AbstractInjectionAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Base of the attributes that put a type or an instance into the scripting API (its name there and what it shows).</summary>
    public abstract class AbstractInjectionAttribute : Attribute
    {
        /// <summary>The name in the scripting API (empty: the type's name).</summary>
        public string Name { get; set; }

        /// <summary>The version since which it is there.</summary>
        public string Since { get; set; }

        /// <summary>The interfaces it shows (one null entry: none).</summary>
        public Type[] ExposedInterfaces { get; set; }

        /// <summary>The extension module it belongs to.</summary>
        public string AdditionalExtensionName { get; set; }
    }
}
