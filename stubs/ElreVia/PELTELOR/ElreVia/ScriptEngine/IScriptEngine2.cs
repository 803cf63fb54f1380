// Stand-in of the host (IDE core) type IScriptEngine2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A script engine that makes executors with their own script scope.</summary>
    public interface IScriptEngine2 : IScriptEngine
    {
        /// <summary>A new executor; <paramref name="overrides"/> (or null) are options of the script language engine.</summary>
        IScriptExecutor2 CreateScriptExecutor(IDictionary<string, object> overrides);

        /// <summary>The encoding named by a coding marker in the first lines of the source, else <paramref name="defaultEncoding"/>.</summary>
        Encoding ParseEncodingMarkers(string stSource, Encoding defaultEncoding);

        /// <summary>As for a string; reads the first lines of the stream and puts it back to where it was.</summary>
        Encoding ParseEncodingMarkers(Stream stream, Encoding defaultEncoding);

        /// <summary>An empty list of the script language.</summary>
        IList<object> CreatePythonList();

        /// <summary>The object wrapped with the extensions that the object extenders of the loaded plug-ins give it (what scripts get).</summary>
        IExtendedObject<T> CreateExtendedObject<T>(T baseObject) where T : BasicFunctionality.IBaseObject<T>;

        /// <summary>Whether the value is a slice of the script language (e.g. [3:]); then its parts (null where left open).</summary>
        bool ParseSlice(object value, out object start, out object end, out object step);
    }
}
