// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: how a channel reaches the device.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>The kind of a device channel: a serial port or UDP datagrams.</summary>
    public enum ProtocolType
    {
        SERIAL,
        UDP
    }
}
