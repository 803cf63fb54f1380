// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: creates the requests of the common services.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>Creates the requests of the common services: CANopen objects (14), the set by the set pointer (1) or by set code (0).</summary>
    public interface IKEBCommRequestFactory2 : IKEBCommRequestFactory
    {
        IKEBCommRequest CreateCANopenReadRequest(ushort deviceReference, ushort address, byte subIndex);

        IKEBCommRequest CreateIndirectSetReadRequest(ushort deviceReference, ushort address);

        IKEBCommRequest CreateDirectSetReadRequest(ushort deviceReference, ushort address, byte setCode);

        IKEBCommRequest CreateCANopenWriteRequest(ushort deviceReference, ushort address, byte subIndex, int value);

        IKEBCommRequest CreateIndirectSetWriteRequest(ushort deviceReference, ushort address, int value);

        IKEBCommRequest CreateDirectSetWriteRequest(ushort deviceReference, ushort address, byte setCode, int value);
    }
}
