// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the settings of a device channel.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>The settings of a channel to a device: its kind, the device's node address and the answer timeout in ms.</summary>
    public interface IKEBChannelSettingsBase
    {
        ProtocolType Type { get; }

        int NodeAddress { get; set; }

        int Timeout { get; set; }
    }
}
