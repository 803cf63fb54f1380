// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: creates channel settings.
using System;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>Creates the settings of serial and UDP channels (part 086, ALDARIOChannelSettingsFactory).</summary>
    public interface IKEBChannelSettingsFactory
    {
        IKEBChannelSettingsSERIAL CreateSerial(int baud, int port, int node, int timeout);

        IKEBChannelSettingsUDP CreateUDP(string host, UInt16 port, int node, int timeout);
    }
}
