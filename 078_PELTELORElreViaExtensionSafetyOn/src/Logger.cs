/*
 * Appends lines stamped with the time of day to a log file. The constructor prepares the file.
 * With append off, an existing file is deleted and recreated empty, and a missing directory is
 * created. If the path is null or the file still does not exist, the path is cleared and Log does
 * nothing. Each Log call takes a per-instance lock, opens the file in append mode, formats the
 * message and writes one line.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{

	/// <summary>
	/// Summary description for Logger.
	/// </summary>
	internal class Logger
	{
		private string _sPath;
		private bool _bAppend;
		private object locker = new object();

		internal Logger(string sPath, bool bAppend)
		{
			_bAppend = bAppend;
			if(sPath == null)
			{
				_sPath = null;
				return;
			}
            
            FileInfo fileInfo = new FileInfo(sPath);
            if (fileInfo.Exists)
            {	// file already exists
                // In append mode an existing file is kept as it is.
                if (!_bAppend)
                {
                    fileInfo.Delete();
                    Directory.CreateDirectory(fileInfo.DirectoryName);
                    AuthFile.Create(fileInfo.FullName).Close();
                }
                _sPath = sPath;
            }
            else
            {	// create file, the path may be a directory!
                if (fileInfo.Directory.Exists)
                {	// a new file has to be created!
                    AuthFile.Create(sPath).Close();
                    _sPath = sPath;
                }
                else
                {	// create path and file
                    Directory.CreateDirectory(fileInfo.DirectoryName);
                    AuthFile.Create(fileInfo.FullName).Close();
                    _sPath = sPath;
                }
            }

			// Final guard: if creation did not leave a file, logging is disabled rather than
			// failing later.
			if(!AuthFile.Exists(_sPath))
			{
				_sPath = null;
			}
		}

		internal void Log(string sMessage, params object[] args)
		{
            if (string.IsNullOrEmpty(_sPath))
            {
                return;
            }

			lock(locker)
			{
				// Any exception from opening or writing the file is dropped, so Log does not throw
				// to its caller.
				try
				{
					string sLine = string.Empty;
					// Only hours, minutes and seconds are written, so lines from different days
					// cannot be told apart.
					string sDateTime = DateTime.Now.ToString("HH:mm:ss");

					using(AuthFileStream fs = AuthFile.Open( _sPath, System.IO.FileMode.Append))
					using(StreamWriter sw = new StreamWriter(fs))
					{
						try
						{
							// Formatting happens only when arguments are given, so a message
							// containing braces and no arguments is written verbatim.
							if(args != null && args.Length > 0)
							{
								sLine = string.Format(sMessage, args);
							}
							else
							{
								sLine = sMessage;
							}
						}
						catch(Exception ex)
						{
							// A bad format string or argument count still produces a line, which
							// names the raw message and the formatting error.
							sLine = string.Format("Error add line '{0}', see error for details: '{1}'", sMessage, ex.Message);
						}
						finally
						{
							// Runs in finally, so whichever line was built, normal or error, is
							// written.
							sw.WriteLine(string.Format("{0} {1}", sDateTime, sLine));
							sw.Close();
						}
					}
				}
				catch
				{
				}
			}
		}
	}
}
