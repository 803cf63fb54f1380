// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: creates requests.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>Creates requests (part 086, ALDARIOCommRequestFactory).</summary>
    public interface IKEBCommRequestFactory
    {
        /// <summary>An empty read request.</summary>
        IKEBCommRequest Create();

        IKEBCommRequest CreateReadRequest(ushort deviceReference, ushort address, bool indirectSet, byte setCodeOrSubIndex, int service);

        IKEBCommRequest CreateWriteRequest(ushort deviceReference, ushort address, bool indirectSet, byte setCodeOrSubIndex, int service, int value);
    }
}
