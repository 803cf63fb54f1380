// Stand-in of the host's script engine plug-in (type IronPythonScriptExecutor): a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using Severity = PELTELOR.ElreVia.Core.Messages.Severity;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>
    /// Runs Python sources with an IronPython engine of its own in its main scope. The import filter, implicit
    /// imports and the search path list are held for the callers; this stand-in does not apply them (scripts set
    /// sys.path themselves). Script messages go to the message store under the script category; it shows no progress.
    /// </summary>
    public class IronPythonScriptExecutor : IScriptExecutor2, IScriptExecutor4
    {
        /// <summary>Where the engine puts the formatted text of a script's exception (in its Data).</summary>
        public const string FORMATTED_MESSAGE_KEY = "PELTELOR.ElreVia.ScriptEngine.Formatted";

        readonly IronPythonScriptEngine _scriptEngine;
        readonly List<IScriptDriver> _loadedDrivers = new List<IScriptDriver>();
        readonly Microsoft.Scripting.Hosting.ScriptEngine _engine;
        Microsoft.Scripting.Hosting.ScriptScope _mainScope;

        internal IronPythonScriptExecutor(IronPythonScriptEngine scriptEngine, IDictionary<string, object> overrides)
        {
            _scriptEngine = scriptEngine;
            _engine = Python.CreateEngine(overrides ?? new Dictionary<string, object>());
            _mainScope = _engine.CreateScope();
            ProgressCallbackFactory = DefaultProgressCallbackFactory;
        }

        public IScriptEngine Engine => _scriptEngine;

        public IScriptScope ScriptScope => new IronPythonScriptScope(_mainScope);

        public IList<string> SearchPath { get; } = new List<string>();

        public bool ImportFilterActive { get; set; }

        public bool ImplicitImport { get; set; }

        public bool AddScriptDirectoryToPath { get; set; }

        public bool TraceActive { get; set; }

        public IMessageCategory ScriptMessageCategory { get; } = new ScriptMessageCategory();

        public void AddScriptMessage(Severity severity, string stMessage)
        {
            AddScriptMessage(severity, stMessage, -1, Guid.Empty, -1, 0);
        }

        public void AddScriptMessage(Severity severity, string stMessage, int nProjectHandle, Guid objectGuid, long lPosition, short sLength)
        {
            ComponentManager.Singleton.GetSystemInstance<IMessageStorage>().AddMessage(ScriptMessageCategory, new ScriptMessage(severity, stMessage, nProjectHandle, objectGuid, lPosition, sLength));
        }

        public IProgressCallback CurrentProgressCallback => null;

        public bool AbortAutocheck { get; set; }

        public Func<IProgressCallback> DefaultProgressCallbackFactory => () => null;

        public Func<IProgressCallback> ProgressCallbackFactory { get; set; }

        public event EventHandler<ScriptExecutionEventArgs> Executing;

        public event EventHandler<ScriptExecutionEventArgs> Executed;

        /// <summary>Lets each script driver that the filter admits, and that is not loaded yet, provide its objects.</summary>
        public void LoadDrivers(DriverFilter allowedDrivers)
        {
            foreach (IScriptDriver driver in _scriptEngine.ScriptDrivers)
            {
                if (_loadedDrivers.Contains(driver) || (allowedDrivers != null && !allowedDrivers(driver)))
                    continue;
                _loadedDrivers.Add(driver);
                driver.OnDriverLoad(this);
            }
        }

        /// <summary>The object becomes a global variable of the main scope.</summary>
        public void ProvideObjectForScript(string stName, object obj)
        {
            _mainScope.SetVariable(stName, obj);
        }

        public IScriptSource CompileSource(string stSource, string stName, EventHandler<CompilerMessageEventArgs> messageHandler)
        {
            Microsoft.Scripting.Hosting.ScriptSource source = string.IsNullOrEmpty(stName)
                ? _engine.CreateScriptSourceFromString(stSource ?? "", SourceCodeKind.File)
                : _engine.CreateScriptSourceFromString(stSource ?? "", stName, SourceCodeKind.File);
            var listener = new Listener(this, messageHandler);
            CompiledCode code = source.Compile(listener);
            if (listener.Error != null)
                throw listener.Error;
            return new IronPythonScriptSource(stName, code);
        }

        public void ExecuteSource(string stSource)
        {
            ExecuteSource(stSource, null);
        }

        public void ExecuteSource(string stSource, string stName)
        {
            Execute(CompileSource(stSource, stName, null), null);
        }

        public void Execute(IScriptSource source, IScriptScope scope)
        {
            Executing?.Invoke(this, new ScriptExecutionEventArgs());
            try
            {
                ((IronPythonScriptSource)source).Code.Execute(scope is IronPythonScriptScope s ? s.Scope : _mainScope);
            }
            catch (Exception e)
            {
                e.Data[FORMATTED_MESSAGE_KEY] = _engine.GetService<ExceptionOperations>().FormatException(e);
                throw;
            }
            finally
            {
                Executed?.Invoke(this, new ScriptExecutionEventArgs());
            }
        }

        /// <summary>Gives warnings to the caller's handler and keeps the first error.</summary>
        class Listener : ErrorListener
        {
            readonly IronPythonScriptExecutor _executor;
            readonly EventHandler<CompilerMessageEventArgs> _messageHandler;

            public Listener(IronPythonScriptExecutor executor, EventHandler<CompilerMessageEventArgs> messageHandler)
            {
                _executor = executor;
                _messageHandler = messageHandler;
            }

            public SyntaxErrorException Error { get; private set; }

            public override void ErrorReported(Microsoft.Scripting.Hosting.ScriptSource source, string message, SourceSpan span, int errorCode, Microsoft.Scripting.Severity severity)
            {
                bool bError = severity == Microsoft.Scripting.Severity.Error || severity == Microsoft.Scripting.Severity.FatalError;
                if (bError && Error == null)
                    Error = new SyntaxErrorException(message, source.Path, span.Start.Line, span.Start.Column, null);
                _messageHandler?.Invoke(_executor, new CompilerMessageEventArgs(bError ? PELTELOR.ElreVia.Core.Messages.Severity.Error : PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, span.Start.Line, span.Start.Column));
            }
        }
    }
}
