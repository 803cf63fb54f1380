// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the communication scheduler, suspending the communication.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>The communication scheduler: closes the channels while the program is minimized (unless a scope or up/download runs).</summary>
    public interface IKEBCommScheduler2 : IKEBCommScheduler
    {
        void InformMinimized();

        void InformMaximized();

        void InformScopeOrUpDownloadStart();

        void InformScopeOrUpDownloadEnd();

        int RunningScopeOrUpDownloads { get; }

        bool IsCommunicationSuspended { get; }

        /// <summary>Closes all channels.</summary>
        void InformProjectClosed();
    }
}
