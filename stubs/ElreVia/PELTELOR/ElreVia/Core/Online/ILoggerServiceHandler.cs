// Stand-in of the host (IDE core) type ILoggerServiceHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Access to the log of an online device.</summary>
    public interface ILoggerServiceHandler
    {
    }
}
