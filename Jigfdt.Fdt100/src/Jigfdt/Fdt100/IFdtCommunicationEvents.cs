// Missing vendor code (FDT 1.2 interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Jigfdt.Fdt100
{
    /// <summary>The answers of a communication channel to the DTM that uses it.</summary>
    public interface IFdtCommunicationEvents
    {
        void OnAbort(string communicationReference);

        void OnConnectResponse(string invokeId, string response);

        void OnDisconnectResponse(string invokeId, string response);

        void OnTransactionResponse(string invokeId, string response);
    }
}
