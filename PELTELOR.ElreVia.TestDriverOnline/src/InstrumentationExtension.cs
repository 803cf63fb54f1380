using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    /// <summary>
    /// The instrumented values the driver reads from an online application beyond the host's own list (the part's
    /// declaration was not shipped; written for this build): the time of the last status callback, which is the
    /// host's LastStatusCallback value.
    /// </summary>
    internal enum InstrumentationExtension
    {
        LastStatusCalled = OnlineInstrumentationType.LastStatusCallback
    }
}
