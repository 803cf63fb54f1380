// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: how often a failed request is repeated.
using System.Collections.Generic;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>How many tries a request gets per result code (a negative count: tried until it succeeds).</summary>
    public interface ICommErrorAutoRetrySettings
    {
        int DefaultRetryCount { get; set; }

        Dictionary<int, int> ErrorCodeSpecificRetryCounts { get; set; }

        int GetRetryCount(int errorCode);

        void SetRetryCount(int errorCode, int retryCount);

        ICommErrorAutoRetryHandler CreateAutoRetryHandler();
    }
}
