// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The FDT frame runtime: its DTM catalogue and its projects (each a DTM list and a topology).</summary>
    public interface IRuntimeFrame
    {
        /// <summary>Starts the frame for the environment (which stores its data and shows its windows) and the user.</summary>
        void Start(IEnvironment environment, UserInformation userInformation, ILogEventListener logListener);

        /// <summary>The user the frame works for (changed when another user logs in).</summary>
        UserInformation UserInfo { get; set; }

        IDTMCatalog GetDTMCatalog(DataAccessModeEnum mode, UserInformation userInformation, ILogEventListener logListener);

        IDTMCatalog GetDTMCatalog(DataAccessModeEnum mode, ILogEventListener logListener);

        /// <summary>A new, empty project (its records are made through the environment's database).</summary>
        IFrameProject CreateProject(string projectName, IEnvironment environment, ILogEventListener logListener);

        /// <summary>Opens the project that the environment's database holds under the name.</summary>
        IFrameProject OpenProject(string projectName, IEnvironment environment, DataAccessModeEnum mode, out UserInformation[] competitiveUsers, ILogEventListener logListener);

        /// <summary>Closes the frame's projects (and, when asked, gives back what they hold).</summary>
        void DisposeRequest(bool bCleanUp);
    }
}
