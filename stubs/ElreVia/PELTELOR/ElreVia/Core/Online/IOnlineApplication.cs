// Stand-in of the host (IDE core) type IOnlineApplication: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An application as the online layer knows it.</summary>
    public interface IOnlineApplication
    {
        bool IsLoggedIn { get; }

        ApplicationState ApplicationState { get; }

        /// <summary>The code id of the application on the controller.</summary>
        System.Guid CodeId { get; }

        /// <summary>The data id of the application on the controller.</summary>
        System.Guid DataId { get; }

        System.Guid ApplicationGuid { get; }

        /// <summary>The online device of the controller the application runs on.</summary>
        IOnlineDevice OnlineDevice { get; }

        /// <summary>The call stack of the application (when halted or in exception), innermost first.</summary>
        ICallStackEntry[] CallStack { get; }

        /// <summary>Raised when the application is logged in.</summary>
        event AfterApplicationLoginEventHandler AfterApplicationLogin;

        /// <summary>Raised when the application is logged out.</summary>
        event AfterApplicationLogoutEventHandler AfterApplicationLogout;

        OperatingState OperatingState { get; }

        /// <summary>Writes the prepared value of each watch to the controller.</summary>
        void WriteVariables(IOnlineVarRef[] varRefs);

        /// <summary>Forces the prepared value of each watch on the controller.</summary>
        void ForceVariables(IOnlineVarRef[] varRefs);

        /// <summary>Runs the halted application for one cycle.</summary>
        void SingleCycle();

        /// <summary>Raised when <see cref="ApplicationState"/> changes.</summary>
        event ApplicationStateChangedEventHandler ApplicationStateChanged;

        void Start();

        void Stop();

        void Logout();

        /// <summary>Sets a breakpoint on the controller only (not stored with the project), in the instance and tasks given.</summary>
        void SetTemporaryBreakpoint(ICompiledPOU pou, IBreakpoint breakpoint, string stInstancePath, string[] astTasks);
    }
}
