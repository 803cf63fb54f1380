// Stand-in of the host (IDE core) type CustomDocString: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A description of a type of the scripting API given by another assembly (on the assembly).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class CustomDocString : Attribute
    {
        public CustomDocString(Type type, string stDocString)
        {
            Type = type;
            DocString = stDocString;
        }

        public Type Type { get; }

        public string DocString { get; }
    }
}
