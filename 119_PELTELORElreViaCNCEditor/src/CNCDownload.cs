/*
 * Keeps the CNC files on a motion controller in step with the CNC objects of each application.
 * During any download other than an Info download, SyncFiles reads a per-application contents file
 * from the device, compares it with the project's CNC objects by object GUID, file name and MD5,
 * deletes stale files, downloads new or changed ones, and rewrites the contents file. On a reset
 * to origin, every file listed in every contents file found on the device is deleted.
 * CNCDownloadHook wires these paths to online events, attaching the reset handler per application
 * at login and detaching it at logout. CNCFileEntry and CNCDownloadInfo carry one file's identity,
 * hash, target name and content stream between the steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.CNCEditor.BinaryFileStructure;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.CNCEditorStrings;

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class CNCDownloadHook
	{

        // >= 3.5.8.0
        private const string DEFAULT_CNC_DIR_BEFORE_SP8 = "_cnc";
        private const string DEFAULT_CNC_DIR_SP8 = "$PlcLogic$/$_cnc$";
        /// <summary>
        /// Returns the CNC directory for the device and reports through the out flag whether the
        /// runtime is at least 3.5.8.0. A device that does not implement IOnlineDevice17 is treated
        /// as older and gets the short directory name.
        /// </summary>
        static string DetermineCNCDirectory(IOnlineDevice onlineDevice, out bool bControllerVersionGE3580)
        {
            // ask runtime for version…

            bControllerVersionGE3580 = false;
            IOnlineDevice17 onlineDevice17 = onlineDevice as IOnlineDevice17;
			if( onlineDevice17 != null && onlineDevice17.RuntimeSystemVersion >= new Version( 3, 5, 8, 0 ) )
            {
                bControllerVersionGE3580 = true;
            }      
                
            if (!bControllerVersionGE3580) 
            {
                return DEFAULT_CNC_DIR_BEFORE_SP8;
            }
            else
            {
                return DEFAULT_CNC_DIR_SP8;
            }
        }

		/// <summary>
		/// The handlers are static, so constructing the hook is all that is needed to activate
		/// download syncing and the login and logout bookkeeping.
		/// </summary>
		internal CNCDownloadHook()
		{
			APEnvironment.OnlineMgr.DuringApplicationDownload += OnDuringDownload;
			APEnvironment.OnlineUIMgr.AfterLogin += OnAfterLogin;
			APEnvironment.OnlineUIMgr.AfterLogout += OnAfterLogout;
	    }

        /// <summary>
        /// Attaches the reset handler only to the application that was just logged in; if the
        /// application does not implement IOnlineApplication9, resets for it are not handled.
        /// </summary>
        static void OnAfterLogin(object sender, OnlineUIServicesEventArgs e)
        {
            Guid gdApp = e.OnlineApplicationGuid;
            IOnlineApplication9 oa = APEnvironment.OnlineMgr.GetApplication(gdApp) as IOnlineApplication9;
            if( oa != null )
            {
                oa.AfterApplicationReset += OnAfterApplicationReset;
            }
        }

        /// <summary>
        /// Detaches the handler attached in OnAfterLogin so the same application does not collect
        /// duplicate subscriptions across repeated logins.
        /// </summary>
        static void OnAfterLogout(object sender, OnlineUIServicesEventArgs e)
        {
            Guid gdApp = e.OnlineApplicationGuid;
            IOnlineApplication9 oa = APEnvironment.OnlineMgr.GetApplication(gdApp) as IOnlineApplication9;
            if( oa != null )
            {
                oa.AfterApplicationReset -= OnAfterApplicationReset;
            }
        }

        /// <summary>
        /// Only a reset to origin removes files; other reset options leave the CNC directory
        /// untouched.
        /// </summary>
        static void OnAfterApplicationReset(object sender, OnlineResetEventArgs e)
        {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj != null && e.Option == ResetOption.Origin)
            {
                OnResetToOrigin(proj, e.ObjectGuid);
            }
        }

		/// <summary>
		/// Info downloads and events without an object GUID are ignored; the event's object GUID is
		/// handed on as the application GUID.
		/// </summary>
		static void OnDuringDownload(object sender, OnlineEventArgs e)
		{
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            OnlineDownloadEventArgs de = e as OnlineDownloadEventArgs;
			if (proj != null && de != null && de.KindOf != KindOfDownloadCommand.Info && e.GuidObject != Guid.Empty)
			{
				SyncCNCFiles(proj, e.GuidObject);
			}
		}

        /// <summary>
        /// Resolves the owning device and acts only if it is a motion device; applications not
        /// under a device are skipped because GetDeviceGuid returns an empty GUID.
        /// </summary>
        static void OnResetToOrigin(IProject proj, Guid gdApp)
        {
            Guid gdDevice = GetDeviceGuid(proj.Handle, gdApp);

            if( gdDevice != Guid.Empty )
            {
                IDeviceObject dev = Resolve<IDeviceObject>(proj.Handle, gdDevice);
                if (Common.IsMotionDevice(dev) )
                {
                    ResetToOrigin(proj, gdDevice, gdApp);
                }
            }
        }

        /// <summary>
        /// Same device filter as OnResetToOrigin, then runs the full file synchronisation.
        /// </summary>
        static void SyncCNCFiles(IProject proj, Guid gdApp)
        {
            Guid gdDevice = GetDeviceGuid(proj.Handle, gdApp);

            if (gdDevice != Guid.Empty)
			{
	            IDeviceObject dev = Resolve<IDeviceObject>(proj.Handle, gdDevice);
                if (Common.IsMotionDevice(dev))
                {
                    SyncFiles(proj, gdDevice, gdApp);
                }
			}
        }

		/// <summary>
		/// Reads the object and casts it; a wrong type surfaces as an InvalidCastException rather
		/// than null.
		/// </summary>
		static T Resolve<T>(int nProj, Guid gdObj)
		{
			IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj);
			return (T)meta.Object;
		}

		/// <summary>
		/// Climbs the parent chain to the topmost object. For an application nested under a device
		/// through intermediate nodes, the loop ends at the device and its GUID is returned; if the
		/// root is not a device object, an empty GUID is returned.
		/// </summary>
		static Guid GetDeviceGuid(int nProj, Guid gdApp)
		{
			IMetaObjectStub obj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdApp);
			while( obj.ParentObjectGuid != Guid.Empty )
			{
				obj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, obj.ParentObjectGuid);
			}
			if (!typeof(IDeviceObject).IsAssignableFrom(obj.ObjectType))
			{
				return Guid.Empty;
			}
			return obj.ObjectGuid;
	    }

		/// <summary>
		/// Order matters: read the device's contents file, compute work, create the directory only
		/// if needed, delete, download, then rewrite the contents file so it reflects what was
		/// sent. An abort between steps stops early and leaves the old contents file in place.
		/// </summary>
		static void SyncFiles(IProject proj, Guid gdDevice, Guid gdApp)
		{
			Trace.Assert(proj != null);
			Trace.Assert(gdDevice != Guid.Empty && gdApp != Guid.Empty);

			int nProj = proj.Handle;
			
            using (var lops = new LengthyOperation())
            {
                Logging.ClearMessages(MessageCatCNC.Inst);

				IProgressCallback cb = lops.ProgressCallback;

				cb.NextTask(Strings.DlSyncFiles, -1, "");

				// Collect all CNC objects in the application.
				var dlObjs = new List<IMetaObjectStub>();
				IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdApp);
				// Only direct children of the application are examined; CNC objects must also be
				// included in the build and have a compile-mode file.
				foreach (Guid gdObj in app.SubObjectGuids)
				{
					IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
					if (DLH.IsCNCObject(meta) && !DLH.IsExcludedFromBuild(meta) && DLH.HasCompileModeFile(meta))
					{
                        dlObjs.Add(meta);
					}
				}

				IDictionary<string, bool> dontDeleteFileNames;
				List<CNCDownloadInfo> fileInfos = CreateDLInfos(dlObjs, out dontDeleteFileNames);
				IOnlineDevice3 dev = (IOnlineDevice3)APEnvironment.OnlineMgr.GetOnlineDevice(gdDevice);
				// One shared connection is used for all uploads and downloads of this sync.
				using (var sc = new SharedConnection(dev))
				{
					IDirectoryFunctionService dfs = dev.CreateDirFunctionService();

                    bool bControllerVersionGE3580;
					string stCNCDir = DetermineCNCDirectory(dev, out bControllerVersionGE3580);
					List<CNCFileEntry> deviceContents = ReadContents(nProj, gdApp, stCNCDir, bControllerVersionGE3580, sc, dfs, cb, out var bCNCDirExists, out string path);
					if (cb.Aborting) return;
 
					List<CNCDownloadInfo> filesToDownload;
					List<string> filesToDelete;
					List<CNCFileEntry> dontDelete;
					DetermineWork(deviceContents, fileInfos, dontDeleteFileNames, out filesToDownload, out filesToDelete, out dontDelete);
					// Nothing to delete and nothing to download means the device already matches,
					// so neither directory creation nor a contents rewrite is needed.
					var changed = filesToDelete.Count != 0 || filesToDownload.Count != 0;

					if (!bCNCDirExists)
					{
						// A missing directory is created only when there is work; a creation
						// failure is already logged by CreateCNCDirectory and ends the sync.
						if (changed && !CreateCNCDirectory(nProj, stCNCDir, dfs, cb))
						{
							return;
						}
					}
					if (cb.Aborting) return;
					DeleteFiles(nProj, stCNCDir, dfs, cb, filesToDelete);
					if (cb.Aborting) return;
					DownloadChangedFiles(nProj, stCNCDir, sc, cb, filesToDownload);
					if (cb.Aborting) return;
					if (changed)
					{
						// The contents file lists all current project files plus the kept entries,
						// not just the ones downloaded in this run.
						UpdateContents(nProj, path, sc, cb, fileInfos, dontDelete);
					}
					
					cb.NextTask("", -1, "");
				}
            }
		}

        /// <summary>
        /// Iterates every contents file in the CNC directory, so files recorded for every
        /// application on the device are removed, not only those of gdApp.
        /// </summary>
        static void ResetToOrigin(IProject proj, Guid gdDev, Guid gdApp)
        {
            Trace.Assert(proj != null);
            Trace.Assert(gdDev != Guid.Empty && gdApp != Guid.Empty);

            int nProj = proj.Handle;

            using (var lops = new LengthyOperation())
            {
                Logging.ClearMessages(MessageCatCNC.Inst);

                IProgressCallback cb = lops.ProgressCallback;

                IOnlineDevice3 dev = (IOnlineDevice3)APEnvironment.OnlineMgr.GetOnlineDevice(gdDev);
                using (var sc = new SharedConnection(dev))
                {
                    IDirectoryFunctionService dfs = dev.CreateDirFunctionService();

                    bool bControllerVersionGE3580;
                    string stCNCDir = DetermineCNCDirectory(dev, out bControllerVersionGE3580);
                    foreach (string contentFile in ContentFiles(nProj, stCNCDir, bControllerVersionGE3580, dfs, cb))
                    {
                        DeleteAllFiles(contentFile, nProj, stCNCDir, sc, dfs, cb);
                        if (cb.Aborting) return;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy iterator: the directory is only checked and listed when the caller enumerates.
        /// Older runtimes first check that the top-level directory exists; anything other than an
        /// existing directory yields nothing.
        /// </summary>
        static IEnumerable<string> ContentFiles(int nProj, string stCNCDir, bool bControllerVersionGE3580, IDirectoryFunctionService dfs, IProgressCallback cb)
        {
            FH.CheckDirResult check = FH.CheckDirResult.DirExists;
            if (!bControllerVersionGE3580)
            {
                check = FH.CheckForToplevelDir(dfs, cb, stCNCDir);
            }
            if (check != FH.CheckDirResult.DirExists)
            {
                yield break;
            }
            IDirInfo[] entries = FH.GetDirInfo(dfs, cb, stCNCDir);
            foreach (IDirInfo entry in NullIsEmpty(entries))
            {
                // Only entries with Flag 0 whose name has the contents-file prefix and the .txt
                // suffix are returned.
                if (entry.Flag == 0 &&
                    entry.Name.StartsWith("_contents_") &&
                    entry.Name.EndsWith(".txt"))
                {
                    yield return entry.Name;
                }
            }
        }

        /// <summary>
        /// Lets callers run foreach over a possibly null sequence, using Fun.Tuple&lt;T&gt;() in
        /// its place.
        /// </summary>
        static IEnumerable<T> NullIsEmpty<T>(IEnumerable<T> ts)
        {
            return ts != null ? ts : Fun.Tuple<T>();
        }

        /// <summary>
        /// If the contents file cannot be read or parsed, no listed files are deleted, but the
        /// contents file itself is still deleted unless the user aborted. Errors deleting listed
        /// files are ignored; an error deleting the contents file is not caught here.
        /// </summary>
        static void DeleteAllFiles(string stContentFile, int nProj, string stCNCDir, SharedConnection sc, IDirectoryFunctionService dfs, IProgressCallback cb)
        {
            List<CNCFileEntry> deviceContents = null;

            string pathContents = FH.JoinPath(stCNCDir, stContentFile);
            try
            {
                Stream stream = FH.UploadStream(sc, cb, pathContents);
                deviceContents = ParseContentsFile(stream);       
            }
            catch (Exception)
            {
                // we can't access the contents file, silently fail.
            }

            cb.NextTask(Strings.DlRemoveFiles, -1, "");
            foreach (CNCFileEntry fileEntry in NullIsEmpty(deviceContents))
            {
                cb.TaskProgress(fileEntry.FileName);
                string path = FH.JoinPath(stCNCDir, fileEntry.FileName);
                try
                {
                    FH.DeleteFile(dfs, cb, path);    
                }
                catch
                {
                    // Silently skip, errors don't matter here.
                }
                if (cb.Aborting) break;
            }
            if (!cb.Aborting)
            {
                cb.TaskProgress(stContentFile);
                FH.DeleteFile(dfs, cb, pathContents);
            }

            cb.NextTask("", -1, "");
        }

        /// <summary>
        /// Logs the failure with the directory and exception message and returns false instead of
        /// throwing.
        /// </summary>
        static bool CreateCNCDirectory(int nProj, string stCNCDir, IDirectoryFunctionService dfs, IProgressCallback cb)
		{
			try
			{
				FH.CreateDirectory(dfs, stCNCDir);
				return true;
			}
			catch (Exception e)
			{
				String msg = String.Format(Strings.DlErrorCreateDir_2, stCNCDir, e.Message);
				Logging.Write(msg, Guid.Empty, nProj, -1, 0, Severity.Error, MessageCatCNC.Inst);
			}
			return false;
		}

		/// <summary>
		/// DLH.CreateDownloadInfoMOS may return null, and such objects are skipped. It also fills
		/// dontDeleteFileNames, which DetermineWork uses to keep device files whose names are still
		/// in use.
		/// </summary>
		static List<CNCDownloadInfo> CreateDLInfos(IEnumerable<IMetaObjectStub> dlObjs, out IDictionary<string, bool> dontDeleteFileNames)
		{
			var fileInfos = new List<CNCDownloadInfo>();
			dontDeleteFileNames = new Dictionary<string, bool>();

			// needed to issue warning messages for files with more than one instance (same file name but different GUIDs).
			var pouFileNames = new Dictionary<string, CNCDownloadInfo>(StringComparer.InvariantCultureIgnoreCase);

			foreach (IMetaObjectStub dlObj in dlObjs)
			{
				CNCDownloadInfo fileInfo = DLH.CreateDownloadInfoMOS(dlObj, pouFileNames, dontDeleteFileNames);
				if (fileInfo != null)
				{
					fileInfos.Add(fileInfo);
				}
			}
			
			return fileInfos;
		}

		/// <summary>
		/// The contents path is set before any check so the out value is always assigned. A missing
		/// directory or a file with the directory's name reports the directory as absent; the
		/// latter is also logged as an error. A missing or unreadable contents file gives an empty
		/// list, so every project file is then treated as new.
		/// </summary>
		static List<CNCFileEntry> ReadContents(int nProj, Guid gdApp, string stCNCDir, bool bControllerVersionGE3580, SharedConnection sc, IDirectoryFunctionService dfs, IProgressCallback cb, out bool bCNCDirExists, out string stContentsTargetPath)
		{
			IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdApp);
			// For example, a GUID 12345678-ABCD-... yields _contents_12345678_abcd_....txt, one
			// contents file per application.
			string stContentsFileName = String.Format("_contents_{0}.txt", GetAppId(gdApp));
			stContentsTargetPath = FH.JoinPath(stCNCDir, stContentsFileName);

			var dirExists = FH.CheckDirResult.DirExists;
			if (!bControllerVersionGE3580)
			{
				dirExists = FH.CheckForToplevelDir(dfs, cb, stCNCDir);
			}
			if (dirExists == FH.CheckDirResult.NoneExists)
			{
				bCNCDirExists = false;
				return new List<CNCFileEntry>();
			}
			if (dirExists == FH.CheckDirResult.FileExists)
			{
				string msg1 = String.Format(Strings.DlErrorFileExists_1, stCNCDir);
				String msg2 = String.Format(Strings.DlErrorCreateDir_2, stCNCDir, msg1);
				Logging.Write(msg2, Guid.Empty, nProj, -1, 0, Severity.Error, MessageCatCNC.Inst);
				bCNCDirExists = false;
				return new List<CNCFileEntry>();
			}

			List<CNCFileEntry> deviceContents;
			if (FH.FileExists(dfs, cb, stContentsTargetPath))
			{
				bCNCDirExists = true;
				try
				{
					Stream stream = FH.UploadStream(sc, cb, stContentsTargetPath);
					deviceContents = ParseContentsFile(stream);
				}
				catch (Exception)
				{
					deviceContents = new List<CNCFileEntry>();
				}
			}
			else
			{
				bCNCDirExists = true;
				return new List<CNCFileEntry>();
			}
			return deviceContents;
		}

		static string GetAppId(Guid gdApp)
		{
			// Lower-case "D" format with dashes replaced by underscores, giving a stable
			// per-application file name.
			return gdApp.ToString("D").ToLowerInvariant().Replace('-', '_');
		}

		/// <summary>
		/// The first line must parse as a byte version number; its value is not otherwise checked.
		/// Blank lines are skipped, and any malformed entry throws, rejecting the whole file. An
		/// empty stream makes the first ReadLine return null, which also ends in an exception that
		/// the callers catch.
		/// </summary>
		static List<CNCFileEntry> ParseContentsFile(Stream stream)
		{
			var fileEntries = new List<CNCFileEntry>();
			using (var sr = new StreamReader(stream, Encoding.ASCII))
			{
				String line = sr.ReadLine();
				string[] fields = line.Split(';');
				byte version;
				if (fields.Length == 0 || !Byte.TryParse(fields[0], NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out version))
				{
					throw new Exception("Invalid version field");
				}
				while ((line = sr.ReadLine()) != null)
				{
					if (line != "")
					{
						fileEntries.Add(ParseContentsLine(line));
					}
				}
			}
			return fileEntries;
		}

		/// <summary>
		/// Expects "guid;base64 md5;file name"; extra fields are ignored. The GUID and Base64
		/// parsers throw on bad text, and the MD5 must decode to exactly 16 bytes.
		/// </summary>
		static CNCFileEntry ParseContentsLine(string stLine)
		{
			string[] fields = stLine.Split(';');
			if (fields.Length < 3)
			{
				throw new Exception("Invalid syntax, expected at least three components");
			}
			var gdObj = new Guid(fields[0]);
			var md5Sum = Convert.FromBase64String(fields[1]);
			if (md5Sum.Length != 16)
			{
				throw new Exception("Invalid md5 sum");
			}
			if (!CNCProperty.IsValidFileName(fields[2]))
			{
				throw new Exception("Invalid file name");
			}
			return new CNCFileEntry(gdObj, md5Sum, fields[2]);
		}

		/// <summary>
		/// Example: the device lists guid1 as a.cnc with hash X and guid2 as b.cnc; the project has
		/// guid1 as a.cnc with hash Y and guid3 as c.cnc. Then guid1 is re-downloaded, guid3
		/// downloaded, and b.cnc deleted unless its name is in dontDeleteFileNames, in which case
		/// its entry is kept in the new contents file. Duplicate GUIDs in either list collapse to
		/// the last entry in the maps.
		/// </summary>
		static void DetermineWork(List<CNCFileEntry> deviceContents, List<CNCDownloadInfo> fileInfos, IDictionary<string, bool> dontDeleteFileNames, out List<CNCDownloadInfo> filesToDownload, out List<string> filesToDelete, out List<CNCFileEntry> dontDelete)
		{
			filesToDownload = new List<CNCDownloadInfo>();
			filesToDelete = new List<string>();
			dontDelete = new List<CNCFileEntry>();

			var deviceContentMap = new Dictionary<Guid, CNCFileEntry>();
			foreach (CNCFileEntry entry in deviceContents)
			{
				deviceContentMap[entry.ObjectGuid] = entry;
			}

			var infoMap = new Dictionary<Guid, CNCDownloadInfo>();
			foreach (CNCDownloadInfo info in fileInfos)
			{
				infoMap[info.FileEntry.ObjectGuid] = info;
			}

			foreach (CNCFileEntry entry in deviceContents)
			{
				CNCDownloadInfo info;
				if (!infoMap.TryGetValue(entry.ObjectGuid, out info))
				{
					if (dontDeleteFileNames.ContainsKey(entry.FileName))
					{
						// is in device contents only, but file name is used by instances in the same app
						dontDelete.Add(entry);
					}
					else
					{
						// is in device contents only -> delete
						filesToDelete.Add(entry.FileName);
					}
				}
				else
				{
					// A renamed file removes the old name from the device and downloads under the
					// new name.
					if (entry.FileName != info.FileEntry.FileName)
					{
						// is not in sync, but is in device contents -> delete and re-download
						filesToDelete.Add(entry.FileName);
						filesToDownload.Add(info);
					}
					else if (!MD5Eq(entry.MD5Sum, info.FileEntry.MD5Sum))
					{
						// content has changed -> re-download
						filesToDownload.Add(info);
					}
				}
			}

			CNCFileEntry dummy;
			foreach (CNCDownloadInfo info in fileInfos)
			{
				if (!deviceContentMap.TryGetValue(info.FileEntry.ObjectGuid, out dummy))
				{
					// is not on device yet -> download
					filesToDownload.Add(info);
				}
			}
		}

		/// <summary>
		/// Compares exactly 16 bytes; both arrays come from CNCFileEntry, whose constructor
		/// enforces that length.
		/// </summary>
		static bool MD5Eq(byte[] b1, byte[] b2)
		{
			for (int i = 0; i != 16; i++)
			{
				if (b1[i] != b2[i]) return false;
			}
			return true;
		}

		/// <summary>
		/// Stops at the first sign of a lost connection or an abort; the remaining files are not
		/// sent.
		/// </summary>
		static void DownloadChangedFiles(int nProj, String stCNCDir, SharedConnection sc, IProgressCallback cb, IEnumerable<CNCDownloadInfo> dlInfos)
		{
			foreach (CNCDownloadInfo dlInfo in dlInfos)
			{
				DLH.DownloadCNCFile(nProj, sc, cb, dlInfo, stCNCDir);
				if (!sc.OnlineDevice.IsConnected || cb.Aborting)
				{
					break;
				}
			}
		}

		/// <summary>
		/// A failed delete is logged and the loop moves on to the next file; only an abort stops
		/// it.
		/// </summary>
		static void DeleteFiles(int nProj, string stCNCDir, IDirectoryFunctionService dfs, IProgressCallback cb, List<string> filesToDelete)
		{
			foreach (string stFileName in filesToDelete)
			{
				string path = FH.JoinPath(stCNCDir, stFileName);
				try
				{
					FH.DeleteFile(dfs, cb, path);
				}
				catch (Exception e)
				{
					string msg = String.Format(Strings.DlErrorDeleteFile_2, path, e.Message);
					Logging.Write(msg, Guid.Empty, nProj, -1, 0, Severity.Error, MessageCatCNC.Inst);
				}
				if (cb.Aborting) break;
			}
		}

		/// <summary>
		/// Writes version line "1" followed by one "guid;base64 md5;file name" line per entry, the
		/// same format ParseContentsFile reads. A failed upload is logged rather than thrown.
		/// </summary>
		static void UpdateContents(int nProj, string stContentsTargetPath, SharedConnection sc, IProgressCallback cb, List<CNCDownloadInfo> fileInfos, List<CNCFileEntry> dontDelete)
		{
			using (var ms = new MemoryStream())
			{
				using (var sw = new StreamWriter(ms))
				{
					sw.WriteLine("1");

					foreach (CNCDownloadInfo fileInfo in fileInfos)
					{
						CNCFileEntry fileEntry = fileInfo.FileEntry;
						sw.WriteLine("{0};{1};{2}", fileEntry.ObjectGuid, Convert.ToBase64String(fileEntry.MD5Sum), fileEntry.FileName);
					}

					foreach (CNCFileEntry fileEntry in dontDelete)
					{
						sw.WriteLine("{0};{1};{2}", fileEntry.ObjectGuid, Convert.ToBase64String(fileEntry.MD5Sum), fileEntry.FileName);
					}

					sw.Flush();

					try
					{
						FH.DownloadStream(sc, cb, ms, stContentsTargetPath);
					}
					catch (Exception e)
					{
						string msg = String.Format(Strings.DlErrorDownload_2, stContentsTargetPath, e.Message);
						Logging.Write(msg, Guid.Empty, nProj, -1, 0, Severity.Error, MessageCatCNC.Inst);
					}
				}
			}
		}
	}

	/// <summary>
	/// Identity of one CNC file on the device: owning object GUID, 16-byte MD5 of its content and
	/// target file name. The constructor rejects nulls, an empty GUID, a wrong hash length and
	/// names CNCProperty does not accept, so any instance is valid for MD5Eq and the contents file.
	/// </summary>
	internal class CNCFileEntry
	{
		Guid m_gdObj;
		byte[] m_md5Sum;
		string m_stFileName;

		public CNCFileEntry(Guid gdObj, byte[] md5Sum, string stFileName)
		{
			if (md5Sum == null || stFileName == null)
			{
				throw new ArgumentNullException("CNCFileEntry");
			}
			if (gdObj == Guid.Empty || md5Sum.Length != 16 || !CNCProperty.IsValidFileName(stFileName))
			{
				throw new ArgumentException("CNCFileEntry");
			}
			m_gdObj = gdObj;
			m_md5Sum = md5Sum;
			m_stFileName = stFileName;
		}

		public Guid ObjectGuid
		{
			get
			{
				return m_gdObj;
			}
		}

		public byte[] MD5Sum
		{
			get
			{
				return m_md5Sum;
			}
		}

		public string FileName
		{
			get
			{
				return m_stFileName;
			}
		}
	}

	/// <summary>
	/// Pairs a file entry with the stream holding the content to download; both are required.
	/// </summary>
	internal class CNCDownloadInfo
	{
		private CNCFileEntry m_fileEntry;
		private Stream m_stream;

		public CNCDownloadInfo(CNCFileEntry fileEntry, Stream stream)
		{
			if (fileEntry == null || stream == null)
			{
				throw new ArgumentNullException("CNCDownloadInfo");
			}
			m_fileEntry = fileEntry;
			m_stream = stream;
		}

		public CNCFileEntry FileEntry
		{
			get
			{
				return m_fileEntry;
			}
		}

		public Stream Stream
		{
			get
			{
				return m_stream;
			}
		}

		/// <summary>
		/// Computes the MD5 from the stream with DLH.CalcMD5 and builds the entry from it, so the
		/// recorded hash always matches the content that will be sent.
		/// </summary>
		static internal CNCDownloadInfo Create(Guid gdObj, Stream stream, String stTargetFileName)
		{
			var md5Sum = DLH.CalcMD5(stream);
            var fileEntry = new CNCFileEntry(gdObj, md5Sum, stTargetFileName);
			return new CNCDownloadInfo(fileEntry, stream);
		}
	}
}
