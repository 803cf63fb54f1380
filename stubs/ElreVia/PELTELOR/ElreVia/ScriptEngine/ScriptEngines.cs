// Stand-in of the host (IDE core) type ScriptEngines: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>
    /// Members of the script engine and its executors as the parts call them. They are extension
    /// members, since test doubles in the repository implement the interfaces without them. They run
    /// through the script engine the program loads (its executors are script executors of each version).
    /// </summary>
    public static class ScriptEngines
    {
        public static IScriptExecutor4 CreateScriptExecutor(this IScriptEngine engine)
        {
            if (engine is IScriptEngine2 engine2 && engine2.CreateScriptExecutor(null) is IScriptExecutor4 executor)
                return executor;
            throw new NotSupportedException("The script engine can't make an executor.");
        }

        /// <summary>Loads the script drivers into the executor's scope.</summary>
        public static void LoadDrivers(this IScriptExecutor4 executor)
        {
            ((IScriptExecutor2)executor).LoadDrivers(null);
        }

        /// <summary>An empty list of the script language (232 asks the engine it has as an IScriptEngine).</summary>
        public static IList<object> CreatePythonList(this IScriptEngine engine)
        {
            if (engine is IScriptEngine2 engine2)
                return engine2.CreatePythonList();
            throw new NotSupportedException("The script engine makes no lists.");
        }

        /// <summary>The object wrapped with the extensions of the loaded object extenders (232 asks the engine it has as an IScriptEngine).</summary>
        public static IExtendedObject<T> CreateExtendedObject<T>(this IScriptEngine engine, T baseObject) where T : IBaseObject<T>
        {
            if (engine is IScriptEngine2 engine2)
                return engine2.CreateExtendedObject(baseObject);
            throw new NotSupportedException("The script engine wraps no objects.");
        }

        public static void ExecuteFile(this IScriptExecutor4 executor, string stPath)
        {
            ((IScriptExecutor2)executor).ExecuteSource(File.ReadAllText(stPath), Path.GetFullPath(stPath));
        }
    }
}
