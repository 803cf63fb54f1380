// Stand-in of the host (IDE core) type IScriptEngine4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A script engine that can describe the scripting API.</summary>
    public interface IScriptEngine4 : IScriptEngine
    {
        /// <summary>Writes the description of the scripting API (the objects the drivers give scripts) to <paramref name="writer"/>.</summary>
        void DumpScriptingApi(TextWriter writer, Action<Severity, string> reportMessage, DriverFilter allowedDrivers, Predicate<object> allowedObjects,
            IEnumerable<KeyValuePair<string, object>> additionalEntryPoints, IEnumerable<Assembly> additionalAssemblies, IScriptExecutor4 speciallyPreparedExecutor);
    }
}
