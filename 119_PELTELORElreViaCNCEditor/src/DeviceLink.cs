/*
 * Turns CNC objects into ASCII G-code streams keyed by their resolved file names, and moves files
 * to and from an online device. DLH.CreateDownloadInfo resolves the file name and gathers messages
 * from conversion and checking. It logs them, then either marks the name in dontDelete on error or
 * stores a CNCDownloadInfo in the shared infoDict. DownloadCNCFile passes that stream to
 * FH.DownloadStream, which runs a FileDownload over a SharedConnection and polls it every 10 ms
 * while pumping the UI message loop. LengthyOperation, SharedConnection, FileDownload and
 * FileUpload end in Dispose what their constructors start, so they are used in using blocks.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CNCEditor
{
	static class DLH
	{
		/// <summary>
		/// Loads the CNC object behind the stub for reading, then defers to CreateDownloadInfo with
		/// the same dictionaries.
		/// </summary>
		public static CNCDownloadInfo CreateDownloadInfoMOS(IMetaObjectStub mos, IDictionary<string, CNCDownloadInfo> infoDict, IDictionary<string, bool/*dontDelete*/> dontDelete)
		{
			CNCObject cnc = (CNCObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
			return CreateDownloadInfo(cnc, infoDict, dontDelete);
		}

		/// <summary>
		/// infoDict is shared across calls, so a later object that resolves to a name already
		/// stored gets an error and the earlier entry stays. Returns null when any ERROR-severity
		/// message arose.
		/// </summary>
		public static CNCDownloadInfo CreateDownloadInfo(CNCObject cnc, IDictionary<string, CNCDownloadInfo> infoDict, IDictionary<string, bool/*dontDelete*/> dontDelete)
		{
			IMetaObject meta = cnc.MetaObject;

            List<ICNCMessage> msgs = new List<ICNCMessage>();

			// An empty result means the name was invalid and an error is already in msgs, so the
			// duplicate check and the dontDelete entry skip it.
			string stEffFileName = GetEffectiveFileName(cnc, msgs);
			if (stEffFileName != "" && infoDict.ContainsKey(stEffFileName))
			{
				string m = String.Format("The filename '{0}' is used by another CNC object", stEffFileName);
				msgs.Add(new GMessage(m, "", -1, -1, 0, CNCMessageSeverity.ERROR));
			}

            string gcode;
            // Messages from conversion and from the check below both go into msgs, so every one of
            // them is logged before the error decision.
            IEnumerable<ICNCMessage> gcodeMessages = cnc.SourceObject.ConvertToGCode(out gcode);
            msgs.AddRange(gcodeMessages);
            msgs.AddRange(CheckGCode(cnc, gcode));
			bool errors = false;
			foreach (ICNCMessage msg in msgs)
			{
                // Clamps the length into short range before logging, e.g. 40000 becomes 32767 and
                // -40000 becomes -32768.
                short length = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, msg.Length));
                Logging.Write(msg.Text, meta.ObjectGuid, meta.ProjectHandle, msg.Position, length, Logging.ConvertSev(msg.Severity), MessageCatCNC.Inst);
				// The loop does not stop at the first error, so later messages are still logged.
				if (msg.Severity == CNCMessageSeverity.ERROR)
				{
					errors = true;
				}
			}
			if (errors)
			{
				// don't delete this stream because of the errors in compilation
				if (stEffFileName != "")
				{
					// Indexer assignment, so marking a name already present does not throw.
					dontDelete[stEffFileName] = true;
				}
				return null;
			}
			// continue compilation
			MemoryStream memstream = new MemoryStream();
            // The writer is flushed but not disposed, because disposing a StreamWriter closes the
            // MemoryStream under it. The stream is left positioned at its end, and characters
            // outside ASCII are written as '?'.
            StreamWriter sw = new StreamWriter(memstream, Encoding.ASCII);
            sw.Write(gcode);
            sw.Flush();
            CNCDownloadInfo info = CNCDownloadInfo.Create(meta.ObjectGuid, memstream, stEffFileName);
            // Reached only for a name not yet in infoDict, since a duplicate produced an error and
            // returned above.
            infoDict[stEffFileName] = info;
            return info;
		}

        /// <summary>
        /// Joins directory and file name, e.g. "cnc" and "part.nc" give "cnc/part.nc". Any
        /// exception from the transfer is logged against the object and becomes false.
        /// </summary>
        public static bool DownloadCNCFile(int nProj, SharedConnection sc, IProgressCallback cb, CNCDownloadInfo dli, string stDirectory)
		{
			string stFileName = dli.FileEntry.FileName;
			string stTargetPath = FH.JoinPath(stDirectory, stFileName);
			try
			{
                FH.DownloadStream(sc, cb, dli.Stream, stTargetPath);
				return true;
			}
			catch (Exception e)
			{
				string stMessage = String.Format(Strings.DlErrorDownload_2, stTargetPath, e.Message);
                Logging.Write(stMessage, dli.FileEntry.ObjectGuid, nProj, -1L, 0, Severity.Error, MessageCatCNC.Inst);
				return false;
			}
		}

		public static byte[] CalcMD5(Stream stream)
		{
			MD5 md5CSP = new MD5CryptoServiceProvider();
			// Rewinds first, so the hash covers the whole stream whatever its position; the stream
			// ends at its end afterwards.
			stream.Seek(0, SeekOrigin.Begin);
            return md5CSP.ComputeHash(stream);
        }
        private static IEnumerable<ICNCMessage> CheckGCode(CNCObject cnc, string stGCode)
        {
            List<ICNCMessage> msgs = new List<ICNCMessage>();
            // Only the messages this call appends to msgs are kept; its other results are not used
            // here.
            CNCObject.GetCNCREFDeclarationCode(cnc.MetaObject.Name, stGCode, cnc, true, true, Fun.Tuple<ICNCMessage>(), msgs, Common.CNCVersionToUse(cnc));
            return msgs;
        }
		/// <summary>
		/// Replaces every occurrence of $ObjectName$, matched case-insensitively, with the object
		/// name, e.g. "$objectname$_a.nc" for object "Mill" gives "Mill_a.nc".
		/// </summary>
		private static string GetEffectiveFileName(CNCObject cnc, IList<ICNCMessage> msgs)
		{
            string stMacroOwn = "$ObjectName$";
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(cnc.MetaObject);
			string stFile = prop.FileName;
            // check for invalid characters in the file name

            if (!CNCProperty.IsValidFileName(stFile))
            {
				string m = String.Format(Strings.Prop_InvalidFileName_1, stFile);
				msgs.Add(new GMessage(m, "", -1, -1, 0, CNCMessageSeverity.ERROR));
                return "";
            }

			int nPos = -1;
			// Each pass searches again from the start of the already-replaced string.
			while ((nPos = stFile.IndexOf(stMacroOwn, StringComparison.InvariantCultureIgnoreCase)) != -1)
			{
                stFile = stFile.Substring(0, nPos) + cnc.MetaObject.Name + stFile.Substring(nPos + stMacroOwn.Length);
			}
			return stFile;
		}

		public static bool IsCNCObject(IMetaObjectStub mos)
		{
			// Decides by the stub's type, without loading the object.
			return typeof(ICNCObjectI).IsAssignableFrom(mos.ObjectType);
        }

		public static bool IsExcludedFromBuild(IMetaObjectStub mos)
		{
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid);
		}

		public static bool HasCompileModeFile(IMetaObjectStub mos)
		{
			ICNCProperty prop = CNCProperty.GetCNCPropertyToRead(mos);
			return prop.CompileMode == CNCCompileMode.FILE;
		}
	}

	/// <summary>
	/// Paths use '/' separators. Each device call is polled in a loop that checks Aborting and
	/// calls Application.DoEvents, so the UI keeps responding.
	/// </summary>
	static class FH // file helper
	{
		public static void DownloadStream(SharedConnection sc, IProgressCallback cb, Stream stream, string stTargetPath)
		{
			long lastbytes = 0;
			// The stream length is the task total; each tick reports only the growth since the
			// last tick.
			cb.NextTask(stTargetPath, (int)stream.Length, " bytes");
			using (var fd = new FileDownload(sc.OnlineDevice, stream, stTargetPath))
			{
				while (fd.AsyncResult.AsyncWaitHandle.WaitOne(10, false) == false)
				{
					long bytes = 0;
					DownloadProgress progress = fd.GetProgress(out bytes);
					// Keeps the count from going backwards, so the delta reported below is never
					// negative, e.g. 1000 then 3000 reports 2000.
					bytes = Math.Max(lastbytes, bytes);
					switch (progress)
					{
						case DownloadProgress.None:
						case DownloadProgress.Open:
							cb.TaskProgress(Strings.DlStateInitDl, 0);
							break;
						case DownloadProgress.Download:
							string stText = String.Format(Strings.DlStateDownload_2, bytes, stream.Length);
							cb.TaskProgress(stText, (int)(bytes - lastbytes));
							break;
						case DownloadProgress.Close:
							cb.TaskProgress(Strings.DlStateFinished, 0);
							break;
					}
					// Cancel only requests a stop; the loop keeps polling until the wait handle
					// signals, and EndDownload runs when the using block disposes fd.
					if (cb.Aborting)
					{
						fd.Cancel();
					}
					Application.DoEvents();
					lastbytes = bytes;
				}
			}
		}

		public static Stream UploadStream(SharedConnection sc, IProgressCallback cb, string stTargetPath)
		{
			long lastbytes = 0;
			// The size is unknown up front, so -1 is passed as the total.
			cb.NextTask(stTargetPath, -1, " bytes");

            long lBytesRead, lBytesTotal;
			using (var fu = new FileUpload(sc.OnlineDevice, stTargetPath))
			{
				while (fu.AsyncResult.AsyncWaitHandle.WaitOne(10, false) == false)
				{
                    UploadProgress progress = fu.GetProgress(out lBytesRead, out lBytesTotal);
                    lBytesRead = Math.Max(lastbytes, lBytesRead);
					switch (progress)
					{
						case UploadProgress.None:
						case UploadProgress.Open:
							cb.TaskProgress(Strings.DlStateInitUl, 0);
							break;
						case UploadProgress.Upload:
							string stText = String.Format(Strings.DlStateUpload_1, lBytesRead);
							cb.TaskProgress(stText, (int)(lBytesRead - lastbytes));
							break;
						case UploadProgress.Close:
							cb.TaskProgress(Strings.DlStateFinished, 0);
							break;
					}
					if (cb.Aborting)
					{
						fu.Cancel();
					}
					Application.DoEvents();
					lastbytes = lBytesRead;
				}
                // The upload fills FileUpload's own MemoryStream. It is rewound and returned, and
                // disposing fu only ends the upload.
                fu.Stream.Seek(0, SeekOrigin.Begin);
                return fu.Stream;
			}
		}

		/// <summary>
		/// Lists the root; a nonzero Flag means a directory and zero a file, as in FileExists. A
		/// null listing counts as NoneExists.
		/// </summary>
		public static CheckDirResult CheckForToplevelDir(IDirectoryFunctionService dfs, IProgressCallback cb, string stDirName)
		{
			IDirInfo[] arrDirInfo = GetDirInfo(dfs, cb, "");
			if (arrDirInfo == null)
			{
				return CheckDirResult.NoneExists;
			}
			foreach (IDirInfo di in arrDirInfo)
			{
				if (di.Name == stDirName)
				{
					return di.Flag != 0 ? CheckDirResult.DirExists : CheckDirResult.FileExists;
				}
			}
			return CheckDirResult.NoneExists;
		}

		public static IDirInfo[] GetDirInfo(IDirectoryFunctionService dfs, IProgressCallback cb, string stDirPath)
		{
			// Polls until complete, cancelling while Aborting is set; EndGetDirectoryInfo then
			// yields the result.
			IAsyncResult ar = dfs.BeginGetDirectoryInfos(null, null, stDirPath, true);
			while (ar.IsCompleted == false)
			{
				if (cb.Aborting)
				{
					dfs.CancelGetDirectoryInfo(ar);
				}
				Application.DoEvents();
			}
			return dfs.EndGetDirectoryInfo(ar);		// may be null
		}

		public static bool FileExists(IDirectoryFunctionService dfs, IProgressCallback cb, string stFilePath)
		{
			string stDirPath, stFileName;
			SplitPath(stFilePath, out stDirPath, out stFileName);
			// Lists the parent directory and matches only file entries (Flag 0) with the exact
			// name.
			IDirInfo[] arrDirInfo = GetDirInfo(dfs, cb, stDirPath);
			if (arrDirInfo != null)
			{
				foreach (IDirInfo di in arrDirInfo)
				{
					if (di.Flag == 0 && di.Name == stFileName)
					{
						return true;
					}
				}
			}
			return false;
		}

		static void SplitPath(string stFilePath, out string stDirPath, out string stFileName)
		{
			// The directory part keeps its trailing slash: "a/b/c.nc" gives "a/b/" and "c.nc",
			// "c.nc" gives "" and "c.nc", and "a/" gives "a/" and "".
			int n = stFilePath.LastIndexOf('/');
			if (n == -1)
			{
				stDirPath = "";
				stFileName = stFilePath;
			}
			else
			{
				stDirPath = stFilePath.Substring(0, n + 1);
				stFileName = n == stFilePath.Length - 1 ? "" : stFilePath.Substring(n + 1);
			}
		}

		public static void CreateDirectory(IDirectoryFunctionService dfs, string stDirName)
		{
			dfs.CreateDirectory(stDirName);
		}

		public static string JoinPath(string stPath1, string stPath2)
		{
			// "" with "x" gives "x", "d/" with "x" gives "d/x", and "d" with "x" gives "d/x".
			if (stPath1 == "")
			{
				return stPath2;
			}
			else if (stPath1.EndsWith("/") || stPath1.EndsWith("\\"))
			{
				return stPath1 + stPath2;
			}
			else
			{
				return stPath1 + "/" + stPath2;
			}
		}

		public static void DeleteFile(IDirectoryFunctionService dfs, IProgressCallback cb, string stFilePath)
		{
			IAsyncResult ar = dfs.BeginDeleteFile(null, null, stFilePath);
			while (ar.IsCompleted == false)
			{
				if (cb.Aborting)
				{
					// Aborting only leaves the pumping loop; EndDeleteFile is still called on the
					// pending result.
					break;
				}
				Application.DoEvents();
			}
			dfs.EndDeleteFile(ar);
		}

		public enum CheckDirResult { DirExists, FileExists, NoneExists }
	}

	/// <summary>
	/// Starts an engine lengthy operation on construction and calls Finish on its progress callback
	/// in Dispose.
	/// </summary>
	class LengthyOperation : IDisposable
	{
		private IProgressCallback m_cb;

		public LengthyOperation()
		{
			m_cb = APEnvironment.Engine.StartLengthyOperation();
		}

		public IProgressCallback ProgressCallback
		{
			get
			{
				return m_cb;
			}
		}

		public void Dispose()
		{
			m_cb.Finish();
		}
	}

    /// <summary>
    /// Registers this instance with the device in the constructor and unregisters the same instance
    /// in Dispose.
    /// </summary>
    class SharedConnection : IDisposable
    {
        private IOnlineDevice3 m_onlineDevice;

        public SharedConnection(IOnlineDevice3 onlineDevice)
        {
            if (onlineDevice == null)
            {
                throw new ArgumentNullException("SharedConnection");
            }
            m_onlineDevice = onlineDevice;
            m_onlineDevice.SharedConnect(this);
        }

        public IOnlineDevice3 OnlineDevice
        {
            get
            {
                return m_onlineDevice;
            }
        }

        public void Dispose()
        {
            m_onlineDevice.SharedDisconnect(this);
        }
    }

	class FileDownload : IDisposable
	{
		private IFileDownload2 m_fileDl;
		private IAsyncResult m_asyncResult;

        public FileDownload(IOnlineDevice3 onlineDevice, Stream stream, String stTargetPath)
		{
			if (onlineDevice == null || stream == null || stTargetPath == null)
			{
				throw new ArgumentNullException("FileDownload");
			}
            // Creation and the start of the download happen at construction, so AsyncResult is
            // valid at once.
            m_fileDl = (IFileDownload2)((IOnlineDevice2)onlineDevice).CreateFileDownload((Stream)stream, stTargetPath);
        
			// Turns off checked transfer on implementations that offer it.
			if (m_fileDl is ICheckedFileTransfer)
			{
				((ICheckedFileTransfer)m_fileDl).DisableCheckedFileTransfer();
			}
			m_asyncResult = m_fileDl.BeginDownload(true, null, null);
		}

		public IAsyncResult AsyncResult
		{
			get
			{
				return m_asyncResult;
			}
		}

		public DownloadProgress GetProgress(out long lBytesSent)
		{
			DownloadProgress progress;
			long lBytesTotal;
			// The device's total byte count is read but discarded.
			m_fileDl.GetProgress(m_asyncResult, out progress, out lBytesSent, out lBytesTotal);
			return progress;
		}

		public void Cancel()
		{
			m_fileDl.CancelDownload(m_asyncResult);
        }

        public void Dispose()
        {
			m_fileDl.EndDownload(m_asyncResult);
        }
	}

    class FileUpload : IDisposable
    {
        private IFileUpload2 m_fileUl;
        private IAsyncResult m_asyncResult;
        private Stream m_stream;

        public FileUpload(IOnlineDevice3 onlineDevice, String stTargetPath)
        {
            if (onlineDevice == null || stTargetPath == null)
            {
                throw new ArgumentNullException("FileUpload");
            }
            // The uploaded content lands in this private MemoryStream, which the Stream property
            // exposes.
            m_stream = new MemoryStream();
            m_fileUl = (IFileUpload2)((IOnlineDevice2)onlineDevice).CreateFileUpload((Stream)m_stream, stTargetPath);
            m_asyncResult = m_fileUl.BeginUpload(true, null, null);
        }

        public IAsyncResult AsyncResult
        {
            get
            {
                return m_asyncResult;
            }
        }

        public UploadProgress GetProgress(out long lBytesRead, out long lBytesTotal)
        {
            UploadProgress progress;
            m_fileUl.GetProgress(m_asyncResult, out progress, out lBytesRead, out lBytesTotal);
            return progress;
        }

        public Stream Stream
        {
            get
            {
                return m_stream;
            }
        }

        public void Cancel()
        {
            m_fileUl.CancelUpload(m_asyncResult);
        }

        public void Dispose()
        {
            m_fileUl.EndUpload(m_asyncResult);
        }
    }
}
