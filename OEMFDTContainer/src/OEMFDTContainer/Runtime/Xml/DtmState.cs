// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Xml
{
    /// <summary>The state of a DTM as FDT XML names it.</summary>
    public enum DtmState
    {
        Running,
        CommunicationSet,
        GoingOnline,
        Online,
        GoingOffline,
        Busy,
        Destroyed
    }
}
