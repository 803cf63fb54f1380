// Missing vendor code (ALDARIO.Combivis.Base.OnlineStatus), written for part 086: the online state of a device.
namespace ALDARIO.Combivis.Base.OnlineStatus
{
    /// <summary>The online state of a device (or of its base device or operator part).</summary>
    public enum DeviceOnlineStatus
    {
        /// <summary>Not monitored (the device is not wanted online).</summary>
        Offline,

        /// <summary>Wanted online; no answer yet.</summary>
        Unknown,

        /// <summary>The device answers.</summary>
        Online,

        /// <summary>The device does not answer (or answers with an error).</summary>
        Error,

        /// <summary>The device is reached over a file transfer connection.</summary>
        Access,

        ONLINE = Online
    }
}
