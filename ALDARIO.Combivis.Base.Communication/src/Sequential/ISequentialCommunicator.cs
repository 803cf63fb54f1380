// Missing vendor code (ALDARIO.Combivis.Base.Communication.Sequential), written for part 086: one request after the other.
using System.Threading.Tasks;

namespace ALDARIO.Combivis.Base.Communication.Sequential
{
    /// <summary>Sends one request and waits for its response, repeating failed requests as its retry settings say (part 086, SequentialCommunicator).</summary>
    public interface ISequentialCommunicator
    {
        IKEBCommResponse SendRequest(IKEBCommRequest req);

        Task<IKEBCommResponse> SendRequestAsync(IKEBCommRequest request);

        ICommErrorAutoRetrySettings AutoRetrySettings { get; set; }
    }
}
