// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: a client of the communication scheduler.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>A client of the communication scheduler: it is asked for its next request and told each response.</summary>
    public interface IKEBCommClient
    {
        /// <summary>The next request to send, or null when the client has none.</summary>
        IKEBCommRequest GetNextRequest();

        void HandleResponse(IKEBCommResponse response);
    }
}
