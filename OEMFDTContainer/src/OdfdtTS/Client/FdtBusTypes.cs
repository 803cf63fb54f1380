// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OdfdtTS.Client
{
    /// <summary>
    /// The device types (bus types) of the fieldbuses the frame knows a picture and an address rule for: CAN and CANopen
    /// (the CANopen device types of FdtConstants: 17 local, 18 remote), DeviceNet, PROFIBUS (33, a slave). The DeviceNet
    /// number is this build's own.
    /// </summary>
    public enum FdtBusTypes
    {
        FdtBus_Can = 17,
        FdtBus_CanOpen = 18,
        FdtBus_Profibus = 33,
        FdtBus_DeviceNet = 65
    }
}
