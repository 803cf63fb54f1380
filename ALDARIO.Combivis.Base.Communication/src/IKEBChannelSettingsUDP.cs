// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the settings of a UDP channel.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>A channel over UDP: the device's host name or IP address and its port.</summary>
    public interface IKEBChannelSettingsUDP : IKEBChannelSettingsBase
    {
        string Host { get; set; }

        ushort Port { get; set; }
    }
}
