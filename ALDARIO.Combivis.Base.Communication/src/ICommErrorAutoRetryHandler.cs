// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: counts the tries of a request.
namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>Counts the failures of one request per result code and tells whether to try again.</summary>
    public interface ICommErrorAutoRetryHandler
    {
        ICommErrorAutoRetrySettings Settings { get; set; }

        /// <summary>Counts the failure; true while the settings allow another try.</summary>
        bool IsRetryRequired(int errorCode);

        void Reset();
    }
}
