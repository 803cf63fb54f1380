/*
 * Holds a retry limit per error code plus a default for codes without their own entry, and creates
 * retry handlers from these settings.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Communication
{
  [TypeGuid("{8A26C77E-31E0-4eb2-8A93-75840AAA4BBA}")]
  class CommErrorAutoRetrySettings : ICommErrorAutoRetrySettings
  {
    #region CTOR

    /// <summary>
    /// Initializes the settings with a default retry count of 0 and no error code specific retry counts.
    /// </summary>
    public CommErrorAutoRetrySettings()
    {
      ErrorCodeSpecificRetryCounts = new Dictionary<int, int>();
      DefaultRetryCount = 0;
    }
    #endregion

    #region ICommErrorAutoRetrySettings

    public int DefaultRetryCount { get; set; }

    public Dictionary<int, int> ErrorCodeSpecificRetryCounts { get; set; }

    /// <summary>
    /// The code-specific limit wins, so after SetRetryCount(5, 3) code 5 returns 3 while every
    /// other code returns DefaultRetryCount.
    /// </summary>
    public int GetRetryCount(int errorCode)
    {
      if (ErrorCodeSpecificRetryCounts.ContainsKey(errorCode))
      {
        return ErrorCodeSpecificRetryCounts[errorCode];
      }
      else
      {
        return DefaultRetryCount;
      }
    }

    public ICommErrorAutoRetryHandler CreateAutoRetryHandler()
    {
      return CommErrorAutoRetryUtilities.CreateAutoRetryHandler(this);
    }

    /// <summary>
    /// Adds a new entry or overwrites an existing one, so a later call for the same code replaces
    /// the earlier limit.
    /// </summary>
    public void SetRetryCount(int errorCode, int retryCount)
    {
      if (ErrorCodeSpecificRetryCounts.ContainsKey(errorCode))
      {
        ErrorCodeSpecificRetryCounts[errorCode] = retryCount;
      }
      else
      {
        ErrorCodeSpecificRetryCounts.Add(errorCode, retryCount);
      }
    }
    #endregion
  }
}
