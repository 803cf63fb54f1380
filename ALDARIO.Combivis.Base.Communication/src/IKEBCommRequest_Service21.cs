// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: a request of the configurable parameter object service.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>A request of service 21 (configurable parameter object): its mode and index.</summary>
    public interface IKEBCommRequest_Service21 : IKEBCommRequest
    {
        byte Mode { get; }

        short Index { get; }
    }
}
