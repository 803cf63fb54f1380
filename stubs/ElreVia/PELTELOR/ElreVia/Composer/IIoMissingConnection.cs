// Stand-in of the host's application composer (an IDE core plug-in) type IIoMissingConnection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An IO whose connection is lost (its target no longer exists).</summary>
    public interface IIoMissingConnection : IIoConnection
    {
    }
}
