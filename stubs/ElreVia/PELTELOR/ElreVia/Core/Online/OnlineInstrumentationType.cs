// Stand-in of the host (IDE core) type OnlineInstrumentationType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Values an online application reports about itself for tests.</summary>
    public enum OnlineInstrumentationType
    {
        /// <summary>The time (DateTime) of the last status callback from the device.</summary>
        LastStatusCallback,
    }
}
