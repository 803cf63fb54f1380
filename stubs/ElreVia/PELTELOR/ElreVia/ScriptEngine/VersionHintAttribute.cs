// Stand-in of the host (IDE core) type VersionHintAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The version since which the member or type it marks is in the scripting API.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class VersionHintAttribute : Attribute
    {
        public VersionHintAttribute(string stSince)
        {
            Since = stSince;
        }

        public string Since { get; }
    }
}
