// Stand-in of the host's application composer (an IDE core plug-in) type IIoVoidConnection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An IO deliberately connected to nothing.</summary>
    public interface IIoVoidConnection : IIoConnection
    {
    }
}
