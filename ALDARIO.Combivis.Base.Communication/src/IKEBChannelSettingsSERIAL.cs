// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: the settings of a serial channel.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>A channel over a serial port: the port number (COM1: 1) and baud rate.</summary>
    public interface IKEBChannelSettingsSERIAL : IKEBChannelSettingsBase
    {
        int BaudRate { get; set; }

        int ComPort { get; set; }
    }
}
