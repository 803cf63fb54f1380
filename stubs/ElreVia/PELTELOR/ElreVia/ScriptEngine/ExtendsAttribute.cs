// Stand-in of the host (IDE core) type ExtendsAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Says that the type it marks extends the given types of the scripting API (an extension method holder).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ExtendsAttribute : Attribute
    {
        public ExtendsAttribute(params Type[] baseTypes)
        {
            BaseTypes = baseTypes;
        }

        public Type[] BaseTypes { get; }

        public string Explanation { get; set; }

        public string Since { get; set; }
    }
}
