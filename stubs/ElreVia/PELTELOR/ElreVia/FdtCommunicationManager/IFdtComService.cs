// Stand-in of the host (IDE core) type IFdtComService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>
    /// The communication of one fieldbus protocol for an FDT channel (made by an <see cref="IFdtServiceFactory"/>);
    /// it answers through the callback it is connected with (a Jigfdt.Fdt100.IFdtCommunicationEvents).
    /// </summary>
    public interface IFdtComService
    {
        bool ConnectRequest(object callback, string invokeId, string fieldbusFrame);

        bool DisConnectRequest(string invokeId, string fieldbusFrame);

        bool TransactionRequest(string invokeId, string fieldbusFrame);

        void Abort(string fieldbusFrame);
    }
}
