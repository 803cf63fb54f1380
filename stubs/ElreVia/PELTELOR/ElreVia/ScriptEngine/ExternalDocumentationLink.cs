// Stand-in of the host (IDE core) type ExternalDocumentationLink: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>Links a type of the scripting API to outside documentation (on the assembly).</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExternalDocumentationLink : Attribute
    {
        public ExternalDocumentationLink(Type type, string stUrl)
        {
            Type = type;
            Url = stUrl == null ? null : new Uri(stUrl);
        }

        public Type Type { get; }

        public Uri Url { get; }
    }
}
