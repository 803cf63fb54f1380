// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: a request of the text value service.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>A request of service 23 (text value with display format): the text to write.</summary>
    public interface IKEBCommRequest_Service23 : IKEBCommRequest
    {
        string TextValue { get; }
    }
}
