// Stand-in of the host (IDE core) type IFdtCreateDevDescFactory2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>A factory that says how the bus address of its devices is set.</summary>
    public interface IFdtCreateDevDescFactory2 : IFdtCreateDevDescFactory
    {
        bool UsesStandardFdtBusAddressMechanism { get; }

        bool ProvidesOwnBusAddressParameter { get; }
    }
}
