// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// The state of a DTM in the frame. One state has several names (the spellings of the interface versions the callers
    /// use): a DTM not instantiated (NotCreated), instantiated (Running), offline with its communication channel
    /// (CommunicationSet, the usual offline state), going online, online, going offline, busy with a transfer, destroyed.
    /// </summary>
    public enum DTMStateEnum
    {
        NotCreated = 0,
        eState_NotLoaded = NotCreated,
        FDT_DTM_STOPPED = NotCreated,
        DtmStateCreated = NotCreated,

        Running = 1,
        eState_Loaded = Running,

        CommunicationSet = 2,
        DTM_OFFLINE = CommunicationSet,
        FDT_DTM_OFFLINE = CommunicationSet,
        eState_Offline = CommunicationSet,
        Off = CommunicationSet,
        idle = CommunicationSet,
        DtmStateReady = CommunicationSet,
        CoffActive = CommunicationSet,
        NeedsConfigYes = CommunicationSet,

        GoingOnline = 3,
        eState_Starting = GoingOnline,
        CoffStarting = GoingOnline,
        WaitForCommChannelAssignment = GoingOnline,

        Online = 4,
        DTM_ONLINE = Online,
        CoffOnline = Online,
        eState_Online = Online,
        InstantiatedOnline = Online,
        OpenOnline = Online,
        Connected = Online,

        GoingOffline = 5,

        Busy = 6,
        eState_Transferring = Busy,
        DTM_BACKGROUNDSCAN = Busy,
        OpenDownloadPriority = Busy,
        OpenUploadPriority = Busy,
        RegularWritePending = Busy,
        ConnectionLostWritePending = Busy,
        PerformingLimitedOnlineOperation = Busy,

        Destroyed = 7,

        eState_TransferError = 8
    }
}
