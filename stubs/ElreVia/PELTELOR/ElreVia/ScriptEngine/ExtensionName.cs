// Stand-in of the host (IDE core) type ExtensionName: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Names the extension module of the scripting API that the assembly, type or member it marks belongs to.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ExtensionName : Attribute
    {
        public ExtensionName(string stModuleName)
        {
            ModuleName = stModuleName;
        }

        public string ModuleName { get; }

        public string Explanation { get; set; }
    }
}
