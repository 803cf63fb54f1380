// Stand-in of the host (IDE core) type IScriptExecutor2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>An executor that compiles and runs script sources in its main scope.</summary>
    public interface IScriptExecutor2 : IScriptExecutor
    {
        /// <summary>The scope in which the sources run (their global variables).</summary>
        IScriptScope ScriptScope { get; }

        /// <summary>The folders searched for imported modules.</summary>
        IList<string> SearchPath { get; }

        /// <summary>Whether imports of .NET assemblies by scripts are refused.</summary>
        bool ImportFilterActive { get; set; }

        /// <summary>Whether the drivers' objects are imported into the scope without an import line.</summary>
        bool ImplicitImport { get; set; }

        /// <summary>Whether the folder of a script file is put on the search path when the file runs.</summary>
        bool AddScriptDirectoryToPath { get; set; }

        bool TraceActive { get; set; }

        /// <summary>Lets each script driver that the filter admits provide its objects.</summary>
        void LoadDrivers(DriverFilter allowedDrivers);

        /// <summary>Compiles the source; compiler messages go to <paramref name="messageHandler"/> (or null); a syntax error throws <see cref="SyntaxErrorException"/>.</summary>
        IScriptSource CompileSource(string stSource, string stName, EventHandler<CompilerMessageEventArgs> messageHandler);

        void ExecuteSource(string stSource);

        void ExecuteSource(string stSource, string stName);

        /// <summary>Runs a compiled source in the main scope, or in <paramref name="scope"/> if given.</summary>
        void Execute(IScriptSource source, IScriptScope scope);
    }
}
