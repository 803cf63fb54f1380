// Missing vendor code (ALDARIO.Combivis.Base.Communication.SACB), written for part 086: the access modes of the SACB channel.
namespace ALDARIO.Combivis.Base.Communication.SACB
{
    /// <summary>What the device's SACB channel does with the next index and data: send a 9-bit command word, or request data.</summary>
    public enum SACBAccessMode
    {
        Send_Cmdw_9bit = 1,
        Request_Cmdr_9bit = 2
    }
}
