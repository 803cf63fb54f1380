// Stand-in of the host (IDE core) type Engine: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The engine of the stand-in host (a system instance): projects in memory, the frame, the
    /// message service and the command manager. When the console (--noUI) or the main window is
    /// ready it runs what the command line asks for: --executecommand=&lt;batch words and
    /// arguments&gt; runs that command; --runscript=&lt;file&gt; runs the script through the loaded script
    /// engine, with the objects of the script drivers. A script that can't be run is reported as an error,
    /// and ends a console start with exit code 1.
    /// </summary>
    [TypeGuid("{0B5C9E41-7D2A-4F63-8C1E-5A9D3B7F2E10}")]
    [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
    public class Engine : IEngine11
    {
        readonly ProjectManager _projects = new ProjectManager();
        readonly CommandManager _commandManager = new CommandManager();
        readonly CommandLineManager _commandLineManager = new CommandLineManager();
        IMessageService _messageService;
        DialogMessageService _dialogMessageService;
        bool _bShutdown;

        public event EngineStateHandler UIReady;

        public event EngineStateHandler Exiting;

        public IProjects Projects
        {
            get { return _projects; }
        }

        public IFrame Frame { get; set; }

        /// <summary>The message service set by the launcher, else message boxes over the main window.</summary>
        public IMessageService MessageService
        {
            get
            {
                if (_messageService != null)
                    return _messageService;
                if (_dialogMessageService == null)
                    _dialogMessageService = new DialogMessageService(() => Frame?.Form);
                return _dialogMessageService;
            }
        }

        /// <summary>The stand-in has no user management: an existing object may be accessed in any way.</summary>
        public Exception CheckObjectAccess(int nProjectHandle, Guid objectGuid, ObjectPermissionKind permissionKind)
        {
            var objectManager = ComponentManager.Singleton.GetSystemInstance<Core.Objects.IObjectManager>();
            if (!objectManager.ExistsObject(nProjectHandle, objectGuid))
                return new ArgumentException(string.Format("The object {0} does not exist in project {1}.", objectGuid, nProjectHandle), "objectGuid");
            return null;
        }

        /// <summary>The vendor's customization (none in the stand-in).</summary>
        public IOEMCustomization OEMCustomization { get; } = new OEMCustomization();

        public IResourceManager ResourceManager { get; } = new ResourceManager();

        public ITemporaryFileService TemporaryFileService { get; } = new TemporaryFileService();

        public Core.External.IFileReferenceManager FileReferenceManager { get; } = new FileReferenceManager();

        public PELTELOR.ElreVia.Core.Objects.IEditorManager EditorManager { get; } = new EditorManager();

        public ICommandManager CommandManager
        {
            get { return _commandManager; }
        }

        public ICommandLineManager CommandLineManager
        {
            get { return _commandLineManager; }
        }

        /// <summary>The commands of all loaded plug-ins.</summary>
        public IEnumerable<ICommand> Commands
        {
            get { return _commandManager.AllCommands; }
        }

        public bool Initialized { get; private set; }

        EngineStateHandler _initialized;

        event EngineStateHandler IEngine3.Initialized
        {
            add { _initialized += value; }
            remove { _initialized -= value; }
        }

        /// <summary>Hands the language model of the object (when it provides one) to the language model manager.</summary>
        public void UpdateLanguageModel(int nProjectHandle, Guid objectGuid)
        {
            var provider = ComponentManager.Singleton.GetSystemInstance<Core.Objects.IObjectManager>().GetObjectToRead(nProjectHandle, objectGuid).Object as Core.LanguageModel.ILanguageModelProvider;
            if (provider != null)
                ComponentManager.Singleton.GetSystemInstance<Core.LanguageModel.ILanguageModelManager>().PutLanguageModel(provider, true);
        }

        public void Initialize()
        {
            Initialized = true;
            _initialized?.Invoke();
        }

        public void Initialize(IEnumerable<ICommandLineSwitchDescription> switches, IEnumerable<ICommandLineOptionDescription> options, IEnumerable<ICommandLineDescription> subjects)
        {
            _commandLineManager.AddDescriptions(switches);
            _commandLineManager.AddDescriptions(options);
            _commandLineManager.AddDescriptions(subjects);
            Initialize();
        }

        public void SetMessageService(IMessageService messageService)
        {
            _messageService = messageService;
        }

        /// <summary>Closes the projects; later calls do nothing.</summary>
        public void Shutdown()
        {
            if (_bShutdown)
                return;
            _bShutdown = true;
            Exiting?.Invoke();
            _projects.CloseAll();
        }

        public object InvokeInPrimaryThread(Delegate method, object[] args, bool bAsync)
        {
            Form form = Frame?.Form;
            if (form != null && !form.IsDisposed)
            {
                if (form.IsHandleCreated)
                {
                    if (bAsync)
                    {
                        form.BeginInvoke(method, args);
                        return null;
                    }
                    if (form.InvokeRequired)
                        return form.Invoke(method, args);
                }
                else if (bAsync)
                {
                    // Not shown yet: run it once the window is up.
                    EventHandler onShown = null;
                    onShown = (s, e) => { form.Shown -= onShown; method.DynamicInvoke(args); };
                    form.Shown += onShown;
                    return null;
                }
            }
            return method.DynamicInvoke(args);
        }

        readonly System.Collections.Generic.List<LengthyOperation> _lengthyOperations = new System.Collections.Generic.List<LengthyOperation>();

        public IProgressCallback StartLengthyOperation()
        {
            var operation = new LengthyOperation(op => { lock (_lengthyOperations) _lengthyOperations.Remove(op); });
            lock (_lengthyOperations)
                _lengthyOperations.Add(operation);
            return operation;
        }

        public bool LengthyOperationIsActive
        {
            get { lock (_lengthyOperations) return _lengthyOperations.Count > 0; }
        }

        public void ReportConsoleReady()
        {
            if (!RunCommandLineRequests())
            {
                Shutdown();
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Called by the main window once it is shown: each UIReady handler is called (one that fails is reported in the
        /// message store and the next one is called), then the command line's requests run; their errors go to the
        /// message service.
        /// </summary>
        internal void ReportUIReady()
        {
            EventHandlerCalls.Raise(UIReady, "UIReady", handler => handler());
            try
            {
                RunCommandLineRequests();
            }
            catch (Exception ex)
            {
                MessageService.Error(ex.Message);
            }
        }

        /// <summary>False when the script given could not be run (it is reported).</summary>
        bool RunCommandLineRequests()
        {
            var cmdLine = new CommandLine();
            string script = cmdLine.GetOptionValue("runscript");
            if (script != null && !RunScript(script))
                return false;
            string command = cmdLine.GetOptionValue("executecommand");
            if (!string.IsNullOrWhiteSpace(command))
                _commandManager.ExecuteBatchWords(command.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
            return true;
        }

        /// <summary>Runs the script file in a new executor of the script engine, with the objects of all script drivers.</summary>
        bool RunScript(string stFile)
        {
            var scriptEngine = ComponentManager.Singleton.TryGetSystemInstance<ScriptEngine.IScriptEngine2>();
            if (scriptEngine == null)
            {
                MessageService.Error(string.Format("The script '{0}' cannot be run: no script engine is installed.", stFile));
                return false;
            }
            try
            {
                string stSource = System.IO.File.ReadAllText(stFile);
                ScriptEngine.IScriptExecutor2 executor = scriptEngine.CreateScriptExecutor(null);
                executor.LoadDrivers(null);
                executor.ExecuteSource(stSource, System.IO.Path.GetFullPath(stFile));
                return true;
            }
            catch (ScriptEngine.SyntaxErrorException ex)
            {
                MessageService.Error(string.Format("The script '{0}' cannot be run: {1} (line {2}, column {3}).", stFile, ex.Message, ex.Line, ex.Column));
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
            {
                MessageService.Error(string.Format("The script '{0}' cannot be run: {1}", stFile, ex.Message));
            }
            catch (Exception ex)
            {
                MessageService.Error(string.Format("The script '{0}' failed: {1}", stFile, ex.Message));
            }
            return false;
        }
    }
}
