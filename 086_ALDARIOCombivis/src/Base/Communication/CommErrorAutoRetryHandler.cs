/*
 * Counts how often each error code has been reported since the last Reset. It compares that count
 * with the limit taken from the settings to decide whether another retry is due.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Communication
{
  [TypeGuid("{51655393-A19F-4ece-A6F6-7E51D7CB47C4}")]
  class CommErrorAutoRetryHandler : ICommErrorAutoRetryHandler
  {
    #region ICommErrorAutoRetryHandler Implementation
    public ICommErrorAutoRetrySettings Settings
    {
      get => _settings;
      set { _settings = value; }
    }

    public bool IsRetryRequired(int errorCode)
    {
      if (!_retryCounter.ContainsKey(errorCode))
      {
        _retryCounter.Add(errorCode, 0);
      }

      _retryCounter[errorCode]++;

      var retryCount = _settings.GetRetryCount(errorCode);

      // A negative limit means retry every time. Otherwise, for example, limit 2 returns true on
      // the first report (count 1) and false from the second on (count 2). The default limit of 0
      // never retries.
      return retryCount < 0 || retryCount > _retryCounter[errorCode];
    }

    public void Reset()
    {
      _retryCounter.Clear();
    }
    #endregion

    #region CTOR
    public CommErrorAutoRetryHandler()
    {
      _settings = CommErrorAutoRetryUtilities.CreateAutoRetrySettings(0);
    }
    #endregion

    private ICommErrorAutoRetrySettings _settings;

    private Dictionary<int, int> _retryCounter = new Dictionary<int, int>();
  }
}
