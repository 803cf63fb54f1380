// Stand-in of the host (IDE core) type TypeHintAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The types a script really gets from the member it marks (Python type names and .NET types).</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TypeHintAttribute : Attribute
    {
        public TypeHintAttribute(params Type[] dotNetTypes)
        {
            DotNetTypes = dotNetTypes;
        }

        public string[] PythonTypes { get; set; }

        public Type[] DotNetTypes { get; }

        /// <summary>The Python "typing" names the hints need imported, comma separated.</summary>
        public string TypingImports { get; set; }
    }
}
