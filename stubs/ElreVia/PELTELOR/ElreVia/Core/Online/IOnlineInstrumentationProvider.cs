// Stand-in of the host (IDE core) type IOnlineInstrumentationProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online application that reports instrumented values.</summary>
    public interface IOnlineInstrumentationProvider
    {
        object GetInstrumentedValue(OnlineInstrumentationType type, object parameter);
    }
}
