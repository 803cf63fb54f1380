/*
 * Appends timestamped lines to an update log file. The file is opened lazily on the first write
 * and kept open until disposal. Each line holds the local time, a five-character level tag and the
 * message, separated by two spaces. A write failure is reported through a false return instead of
 * an exception.
 */
using ALDARIO.WPFLibrary.Controls;
using System;
using System.IO;

namespace ALDARIO.Combivis.Utilities.Update
{
  public class UpdateLogWriter : IDisposable
  {
    #region fields
    private readonly string _updateLogFilePath;
    private StreamWriter _logWriter;

    private bool _disposed;
    #endregion

    #region ctor
    public UpdateLogWriter(string updateLogFilePath)
    {
      _updateLogFilePath = updateLogFilePath;
    }
    #endregion

    #region methods
    public bool WriteLog(LogLevel logLevel, string message)
    {
      string logLevelText;
      // Fatal maps to ERROR and Debug to INFO. WARN and INFO carry a trailing space so that every
      // tag is five characters and the messages line up.
      switch (logLevel)
      {
        case LogLevel.Fatal:
        case LogLevel.Error:
          logLevelText = "ERROR";
          break;
        case LogLevel.Warn:
          logLevelText = "WARN ";
          break;
        case LogLevel.Debug:
        case LogLevel.Info:
        default:
          logLevelText = "INFO ";
          break;
      }

      try
      {
        // Opened in append mode with AutoFlush, so earlier logs are kept and each line reaches the
        // file immediately.
        if (_logWriter == null)
          _logWriter = new StreamWriter(_updateLogFilePath, true) { AutoFlush = true };
        _logWriter.WriteLine(string.Format("{0}  {1}  {2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), logLevelText, message));
        return true;
      }
      catch (Exception)
      {
        // Any failure, including failing to open the file, yields false. After a failed open
        // _logWriter stays null, so the next call tries to open the file again.
        return false;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // _disposed makes repeated Dispose calls do nothing.
      if (!_disposed)
      {
        if (disposing)
        {
          if (_logWriter != null)
          {
            _logWriter.Close();
            _logWriter.Dispose();
          }
        }
        _disposed = true;
      }
    }
    #endregion
  }
}
