// Part of the script engine (part 237) that its files use but that was not shipped: the executor, written for this
// build with what its files call (the objects the script drivers provide for scripts, loading the drivers) and what
// its host interface declares. Running Python code is not part of it (nothing in the repository calls that on it).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A script executor: the module of objects that the script drivers provide for scripts.</summary>
    internal class ScriptExecutor : IScriptExecutor4
    {
        readonly Dictionary<string, object> _providedModule = new Dictionary<string, object>();
        readonly List<IScriptDriver> _loadedDrivers = new List<IScriptDriver>();

        public ScriptExecutor(IScriptEngine engine, IMessageCategory scriptMessageCategory)
        {
            Engine = engine;
            ScriptMessageCategory = scriptMessageCategory;
            ProgressCallbackFactory = DefaultProgressCallbackFactory;
        }

        /// <summary>The objects provided for scripts, by their names.</summary>
        public IEnumerable<KeyValuePair<string, object>> MembersInProvidedModule
        {
            get { return _providedModule; }
        }

        /// <summary>Lets each script driver that the filter admits, and that is not loaded yet, provide its objects.</summary>
        public void LoadDrivers(DriverFilter allowedDrivers)
        {
            foreach (IScriptDriver driver in APEnvironment.ScriptDrivers)
            {
                if (_loadedDrivers.Contains(driver) || !allowedDrivers(driver))
                    continue;
                _loadedDrivers.Add(driver);
                driver.OnDriverLoad(this);
            }
        }

        public IScriptEngine Engine { get; }

        /// <summary>A later object under the same name replaces the earlier one.</summary>
        public void ProvideObjectForScript(string stName, object obj)
        {
            _providedModule[stName] = obj;
        }

        public event EventHandler<ScriptExecutionEventArgs> Executing;

        public event EventHandler<ScriptExecutionEventArgs> Executed;

        public bool TraceActive { get; set; }

        public IMessageCategory ScriptMessageCategory { get; }

        public void AddScriptMessage(Severity severity, string stMessage)
        {
            AddScriptMessage(severity, stMessage, -1, Guid.Empty, -1, 0);
        }

        public void AddScriptMessage(Severity severity, string stMessage, int nProjectHandle, Guid objectGuid, long lPosition, short sLength)
        {
            APEnvironment.MessageStorage.AddMessage(ScriptMessageCategory, new ScriptMessage(severity, stMessage, nProjectHandle, objectGuid, lPosition, sLength));
        }

        public IProgressCallback CurrentProgressCallback
        {
            get { return null; }
        }

        public bool AbortAutocheck { get; set; }

        /// <summary>The stand-in host shows no progress: its default factory gives none.</summary>
        public Func<IProgressCallback> DefaultProgressCallbackFactory => () => null;

        public Func<IProgressCallback> ProgressCallbackFactory { get; set; }

        class ScriptMessage : IMessage
        {
            public ScriptMessage(Severity severity, string stText, int nProjectHandle, Guid objectGuid, long lPosition, short sLength)
            {
                Severity = severity;
                Text = stText;
                ProjectHandle = nProjectHandle;
                ObjectGuid = objectGuid;
                Position = lPosition;
                Length = sLength;
            }

            public string Text { get; }
            public Severity Severity { get; }
            public int ProjectHandle { get; }
            public Guid ObjectGuid { get; }
            public long Position { get; }
            public short PositionOffset => 0;
            public short Length { get; }
        }
    }
}
