// Stand-in of the host (IDE core) type IEngine: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The engine: projects, frame, messages and commands of the running program.</summary>
    public interface IEngine
    {
        IProjects Projects { get; }

        IFrame Frame { get; set; }

        IMessageService MessageService { get; }

        ICommandManager CommandManager { get; }

        /// <summary>Reads the resources (strings, icons) of the plug-ins.</summary>
        IResourceManager ResourceManager { get; }

        /// <summary>The program's temporary files.</summary>
        ITemporaryFileService TemporaryFileService { get; }

        /// <summary>The open editors.</summary>
        PELTELOR.ElreVia.Core.Objects.IEditorManager EditorManager { get; }

        void Initialize();

        void Shutdown();

        /// <summary>Raised once the main window is shown.</summary>
        event EngineStateHandler UIReady;

        /// <summary>Raised when the engine shuts down, before the projects are closed.</summary>
        event EngineStateHandler Exiting;

        /// <summary>Starts a lengthy operation; it counts as active until its callback's Finish.</summary>
        IProgressCallback StartLengthyOperation();

        /// <summary>Whether a lengthy operation is running.</summary>
        bool LengthyOperationIsActive { get; }

        /// <summary>Runs the delegate on the thread of the main window (at once when there is none).</summary>
        object InvokeInPrimaryThread(Delegate method, object[] args, bool bAsync);
    }
}
