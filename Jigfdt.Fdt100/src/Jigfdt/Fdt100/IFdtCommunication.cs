// Missing vendor code (FDT 1.2 interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Jigfdt.Fdt100
{
    /// <summary>A communication channel as a DTM uses it: connect, transactions, sequences, disconnect.</summary>
    public interface IFdtCommunication
    {
        void Abort(string fieldbusFrame);

        bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame);

        bool DisconnectRequest(string invokeId, string fieldbusFrame);

        string GetSupportedProtocols();

        bool SequenceBegin(string fieldbusFrame);

        bool SequenceEnd(string fieldbusFrame);

        bool SequenceStart(string fieldbusFrame);

        bool TransactionRequest(string invokeId, string fieldbusFrame);
    }
}
