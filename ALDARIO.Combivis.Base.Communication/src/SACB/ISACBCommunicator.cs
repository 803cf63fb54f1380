// Missing vendor code (ALDARIO.Combivis.Base.Communication.SACB), written for part 086: packages over the SACB channel of a device.
namespace ALDARIO.Combivis.Base.Communication.SACB
{
    /// <summary>
    /// Sends and reads packages over the SACB channel of a device, through four of its CANopen
    /// objects (access mode, index, data, acknowledge); a failure throws SACBCommException (part 086, SACBCommunicator).
    /// </summary>
    public interface ISACBCommunicator
    {
        ushort DeviceReference { get; set; }

        ushort Address_SACBAccessMode { get; set; }

        ushort Address_SACBIndex { get; set; }

        ushort Address_SACBData { get; set; }

        ushort Address_SACBAcknowledge { get; set; }

        void sendSACBPackage(short sacbModule, short index, int data, bool ignoreAck);

        int readSACBPackage(short sacbModule, short index, bool ignoreAck);
    }
}
