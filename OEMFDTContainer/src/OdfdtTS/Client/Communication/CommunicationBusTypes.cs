// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OdfdtTS.Client.Communication
{
    /// <summary>Device types of the communication side: a communication DTM (its device type number, as FdtConstants.BUS_GENERIC_DEVICE_DTM).</summary>
    public enum CommunicationBusTypes
    {
        Device_DTM = 4057
    }
}
