// Stand-in of the host (IDE core) type IFdtComServiceCallback: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>The channel as the older communication services answer it.</summary>
    public interface IFdtComServiceCallback
    {
        void ConnectResponse(string stInvokeId, string stResponse);

        void DisconnectResponse(string stInvokeId, string stResponse);

        void TransactionResponse(string stInvokeId, string stResponse);

        void TransactionAbort(string stCommunicationReference);
    }
}
