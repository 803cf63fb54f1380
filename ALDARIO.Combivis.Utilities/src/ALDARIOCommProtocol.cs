// Missing vendor code (ALDARIO.Combivis.Utilities), written for parts 086 and 144: how a device is reached.
namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// The protocol by which a device is reached, stored as its number in the device parameter
    /// ALDARIOCommonConstants.ParamID_NodeProtocolIndex. 0, the value a device without the
    /// parameter gets, is the ALDARIO native (serial) protocol. IP, Ethernet and UDP are names of
    /// the one network protocol (the serial protocol carried in UDP datagrams).
    /// </summary>
    public enum ALDARIOCommProtocol
    {
        Unknown = -1,
        Serial = 0,
        IP = 1,
        Ethernet = IP,
        UDP = IP
    }
}
