using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using ICSharpCode.SharpZipLib.Zip;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>	
	/// File functionality helper.	
	/// </summary>
	public static class FileHelper
	{
		#region Pack Into and Unzip Files		
		/// <summary>		
		/// Pack and zip the given files and save into a new zip file.		
		/// </summary>		
		/// <param name="stZipFile">The target zip file.</param>		
		/// <param name="arrFiles">Files to be zipped.</param>		
		/// <param name="arrNames">Names for the files to be zipped.</param>		
		/// <param name="nCompressionLevel">The compression level for the files to be zipped.</param>		
		public static void PackIntoZip(string stZipFile, string[] arrFiles, string[] arrNames, int nCompressionLevel)
		{
			#region Validation

			// Null arrays make this a no-op; arrNames must hold at least as many entries as
			// arrFiles, since it is indexed in step with them.
			if ((arrFiles == null) || (arrNames == null)) return;
			// The progress operation is not aborted in the loop, so it is marked non-abortable.
			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
			progress.Abortable = false;

			#endregion


			// One checksum object is reused for every entry and reset before each file.
			Crc32 crc = new Crc32();
			int nIndex = 0;
			using (AuthFileStream zipFileToCreateStream = AuthFile.Create(stZipFile))
			using (ZipOutputStream zipOutputStream = new ZipOutputStream(zipFileToCreateStream))
			{
				// Set the compression level.
				zipOutputStream.SetLevel(nCompressionLevel);

				// Zip files.
				foreach (string stFile in arrFiles)
				{
					// Open the file to be zipped.
					using (FileStream srcStream = File.OpenRead(stFile))
					{
						// The file length is cast to int for the progress task, so files above
						// int.MaxValue bytes would wrap the task size.
						progress.NextTask(arrNames[nIndex], (int)srcStream.Length, Constants.STR_BYTES);
						byte[] buffer = new byte[84998];
						long zipLength = 0;
						int sizeRead = 0;
						string percentageInfo;

						// The entry name comes from arrNames, not from the source file path, so
						// the archive holds only the given names.
						string name = arrNames[nIndex];
						ZipEntry entry = new ZipEntry(name);
						// Any character above 127 sets the Unicode flag so readers decode the name
						// as UTF-8; pure ASCII names leave the flag clear.
						for (int i = 0; (i < name.Length); ++i)
						{
							if (name[i] > 127)
							{
								entry.IsUnicodeText = true;
								break;
							}
						}

						// Store attributes along with the file content.
						entry.DateTime = AuthFile.GetLastWriteTime(stFile);
						// The entry is opened before any data is written; size and checksum are
						// filled in afterwards as the data streams through.
						zipOutputStream.PutNextEntry(entry);

						// Zip the file.
						crc.Reset();
						// An empty file never enters the loop, and the percentage after it then
						// divides by a zero length.
						while (zipLength < srcStream.Length)
						{
							// Each pass reads at most the buffer size; sizeRead is kept for the
							// final progress call below.
							sizeRead = srcStream.Read(buffer, 0, 84998);
							crc.Update(buffer, 0, sizeRead);
							zipOutputStream.Write(buffer, 0, sizeRead);
							zipLength += sizeRead;
							// Size is updated as data is written so the entry always reflects the
							// bytes written so far.
							entry.Size = zipLength;

							// Update the progress bar.
							percentageInfo = string.Format(
								Properties.Resources.PackCompileInfo,
								zipLength,
								srcStream.Length,
								zipLength * Constants.PERCENT_MULTIPLE / srcStream.Length,
								CultureInfo.InvariantCulture);
							progress.TaskProgress(percentageInfo, sizeRead);
						}

						// Make sure the progress bar shows 100%.
						percentageInfo = string.Format(
							Properties.Resources.PackCompileInfo,
							zipLength,
							srcStream.Length,
							zipLength * Constants.PERCENT_MULTIPLE / srcStream.Length,
							CultureInfo.InvariantCulture);
						// This repeats the last chunk's byte count, so the progress total can pass
						// the file length by one chunk.
						progress.TaskProgress(percentageInfo, sizeRead);
						// The checksum is set after all data is written, because it covers the
						// whole entry.
						entry.Crc = crc.Value;
						++nIndex;
					}
				}
				// Finish writes the central directory; it must run before the streams are
				// disposed.
				zipOutputStream.Finish();
			}
			progress.Finish();
		}

		/// <summary>		
		/// Unzips a zip file and stores all files into the destination folder.		
		/// </summary>		
		/// <param name="stream">Stream of the zipped file.</param>
		/// <param name="destinationFolder">The destination folder.</param>		
		/// <returns>Source name and destination path of all the unzipped files.</returns>		
		public static Tuple<string, string>[] UnzipFiles(Stream stream, string destinationFolder)
		{
			// Progress cannot be aborted, matching the packing side.
			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
			progress.Abortable = false;

			LList<Tuple<string, string>> unzippedFiles = new LList<Tuple<string, string>>();

			// The zip stream is not disposed here, so the caller's stream stays open and owned by
			// the caller.
			ZipInputStream zipInputStream = new ZipInputStream(stream);
			byte[] buffer = new byte[65536];
			Crc32 crc = new Crc32();

			ZipEntry zipEntry;
			while ((zipEntry = zipInputStream.GetNextEntry()) != null)
			{
				// Entry names may contain relative parts, so the combined path is checked against
				// the target folder before writing.
				string destPath = LongPath.Combine(destinationFolder, zipEntry.Name);
				if (!IsInsideFolder(destinationFolder, destPath))
				{
					// Entries that resolve outside the destination folder are not extracted.
					continue;
				}
				crc.Reset();
				// Size can be unknown for streamed entries, which makes the task size and the
				// percentage below unreliable or a division by zero.
				progress.NextTask(zipEntry.Name, (int)zipEntry.Size, Constants.STR_BYTES);
				long unzipLength = 0;

				int sizeRead;
				// FileMode.Create overwrites any file already at the destination path.
				using (AuthFileStream srcStream = AuthFile.Open(destPath, FileMode.Create))
				{
					// Reading stops at the end of the current entry, not at the end of the whole
					// archive.
					while ((sizeRead = zipInputStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						unzipLength += sizeRead;

						// Update the progress bar.
						string percentageInfo = string.Format(
							Properties.Resources.UnPackCompileInfo,
							unzipLength,
							(int)zipEntry.Size,
							unzipLength * Constants.PERCENT_MULTIPLE / zipEntry.Size,
							CultureInfo.InvariantCulture);
						progress.TaskProgress(percentageInfo, sizeRead);

						// Unzip the file.
						srcStream.Write(buffer, 0, sizeRead);
						crc.Update(buffer, 0, sizeRead);
					}
				}
				// Only entries whose computed checksum matches the stored one are returned;
				// mismatched files stay on disk but are not reported.
				if (crc.Value == zipEntry.Crc)
				{
					// Validation OK, getting the source name and destination path.
					unzippedFiles.Add(new Tuple<string, string>(zipEntry.Name, destPath));
				}
			}
			// Returns an empty array when no entry passes both the folder and checksum checks.
			progress.Finish();
			return unzippedFiles.ToArray();
		}

		/// <summary>
		/// Checks whether a path resolves to a location inside the given folder.
		/// </summary>
		/// <param name="folder">The base folder.</param>
		/// <param name="path">The path to check.</param>
		/// <returns>True if the path lies inside the folder, false otherwise.</returns>
		private static bool IsInsideFolder(string folder, string path)
		{
			// A null or empty folder is treated as the current directory.
			string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				// The trailing separator stops a sibling such as "C:\out2" from matching the base
				// "C:\out".
				baseFull += Path.DirectorySeparatorChar;
			}
			string pathFull = Path.GetFullPath(path);
			// The comparison ignores case, which fits Windows file systems.
			return pathFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
		}
		#endregion

		#region Up and Download Data
		/// <summary>
		/// Get File Path of compile information for the specified project.
		/// </summary>
		/// <param name="applicationGuid">Resource application.</param>
		/// <param name="projectPath">Path of the project.</param>
		/// <returns>File Path of compile information.</returns>
		public static string GetCompileInfoFilePath(Guid applicationGuid, string projectPath)
		{
			// The compile info file lives next to the project file and carries the project name,
			// application name and application GUID, so several applications do not collide.
			string location = LongPath.GetDirectoryName(projectPath);
			string projectName = LongPath.GetFileNameWithoutExtension(projectPath);
			string applicationName = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(applicationGuid);
			return string.Format(
				"{0}" + @"\" +
				"{1}." +
				"{2}" + "." +
				"{3}" +
				"{4}",
				location,
				projectName,
				applicationName,
				applicationGuid,
				Constants.SUFFIX_COMPILEINFO);
		}

		/// <summary>		
		/// Gets RTS flie paths from the specified device.		
		/// </summary>		
		/// <param name="onlineDevice">Online device provides the file access.</param>		
		/// <param name="deviceGuid">Device's GUID.</param>		
		/// <param name="applicationName">Name of the application.</param>		
		/// <param name="targetFileNameBootInfoZip">File path of zipped boot information.</param>		
		/// <param name="targetFileNameBootInfoGuids">File path of boot information GUIDs.</param>		
		public static void GetCompileInfoRtsFilePaths(IOnlineDevice3 onlineDevice, Guid deviceGuid, string applicationName,
			out string targetFileNameBootInfoZip, out string targetFileNameBootInfoGuids)
		{
			// Folder resolution depends on the device and application name.
			RtsFolderHelper rtsHelper = new RtsFolderHelper(deviceGuid, onlineDevice);
			string rtsFolderName = rtsHelper.GetRtsFolderName(applicationName);

			// The zip name adds ".zip" to the compile info suffix; the GUID file uses its own
			// suffix with no extension.
			targetFileNameBootInfoZip = rtsFolderName + applicationName + Constants.SUFFIX_COMPILEINFO + ".zip";
			targetFileNameBootInfoGuids = rtsFolderName + applicationName + Constants.SUFFIX_COMPILEINFOGUIDS;
		}

		/// <summary>
		/// Upload saved compile information which is previously downloaded to device.
		/// </summary>
		/// <param name="applicationGuid">Resource application.</param>
		public static void UploadCompileInfoFromDevice(Guid applicationGuid)
		{
			// Empty GUIDs make the identifier check pass whenever the application GUID on the
			// device matches.
			UploadCompileInfoFromDevice(applicationGuid, Guid.Empty, Guid.Empty);
		}

		/// <summary>		
		/// Upload existing compile information from device.		
		/// </summary>		
		/// <param name="applicationGuid">Resource application.</param>		
		/// <param name="guidCodeLZS">Code GUID of last saved.</param>		
		/// <param name="guidDataLZS">Data GUID of last saved.</param>		
		public static void UploadCompileInfoFromDevice(Guid applicationGuid, Guid guidCodeLZS, Guid guidDataLZS)
		{
			#region Connect online device

			// A fresh lock object identifies this shared connection so the same one is released in
			// finally.
			IOnlineDevice3 onlineDevice3 = null;
			object objLockId = new object();
			string targetFolder = string.Empty;
			try
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				IMetaObjectStub objectStub = ObjectsHelper.GetHostStub(project.Handle, applicationGuid);
				// The device is looked up from the root stub; a null stub or a non-IOnlineDevice3
				// device throws here and only finally runs.
				onlineDevice3 = APEnvironment.OnlineMgr.GetOnlineDevice(objectStub.ObjectGuid) as IOnlineDevice3;
				onlineDevice3.SharedConnect(objLockId);
				string applicationName = ObjectsHelper.GetApplicationName(project.Handle, applicationGuid);

				#endregion

				#region Check Guids

				string targetFileNameBootInfoZip, targetFileNameBootInfoGuids;
				GetCompileInfoRtsFilePaths(onlineDevice3, objectStub.ObjectGuid, applicationName,
					out targetFileNameBootInfoZip, out targetFileNameBootInfoGuids);

				bool guidsCheck = false;
				byte[] guidByteArray;
				// GUID file layout is 80 bytes: application, code, data, last code, last data, 16
				// bytes each.
				using (ChunkedMemoryStream bootinfoGuidStream = new ChunkedMemoryStream())
				{
					// Uploading guid file.
					UploadFileFromDevice(onlineDevice3, targetFileNameBootInfoGuids, bootinfoGuidStream);
					guidByteArray = bootinfoGuidStream.ToArray();
					// Parse guids and compare to corresponding guids.
					Guid applicationGuidFromDevice = new Guid(guidByteArray.Take(16).ToArray());
					Guid codeGuidDownload = new Guid(guidByteArray.Skip(16).Take(16).ToArray());
					Guid dataGuidDownload = new Guid(guidByteArray.Skip(32).Take(16).ToArray());
					Guid lastCodeGuidDownload = new Guid(guidByteArray.Skip(48).Take(16).ToArray());
					Guid lastDataGuidDownload = new Guid(guidByteArray.Skip(64).Take(16).ToArray());
					if (applicationGuidFromDevice == applicationGuid)
					{
						// Last download IDs are only compared on compiler versions at or above
						// 3.5.3.40.
						bool supportLastCodeAndDataGuid = APEnvironment.CompilerVersionMgr.
							CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)3, (ushort)40);
						bool lastGuidsCheck = false;
						if (supportLastCodeAndDataGuid)
						{
							lastGuidsCheck = (guidCodeLZS == lastCodeGuidDownload) && (guidDataLZS == lastDataGuidDownload);
						}
						// Set local variable to true if compile informatoin is up-to-date.
						bool guidsCheckOld = (guidCodeLZS == codeGuidDownload) && (guidDataLZS == dataGuidDownload);
						// Empty input GUIDs accept whatever is on the device; otherwise either the
						// current or the last ID pair must match.
						if ((guidCodeLZS == Guid.Empty) && (guidDataLZS == Guid.Empty))
						{
							guidsCheck = true;
						}
						else guidsCheck = guidsCheckOld || lastGuidsCheck;
					}
				}
				#endregion Check Guids

				#region Set Local Variables

				// On any mismatch nothing local is touched.
				if (guidsCheck)
				{
					string zipDestFilePath = GetCompileInfoFilePath(applicationGuid, project.Path);
					string destPathBootInfo = Path.ChangeExtension(zipDestFilePath, Constants.SUFFIX_BOOTINFO);
					string destPathBootInfoGuids = Path.ChangeExtension(zipDestFilePath, Constants.SUFFIX_BOOTINFOGUIDS);

					// Upload and update the zipped boot info file.
					using (ChunkedMemoryStream bootinfoZipStream = new ChunkedMemoryStream())
					{
						UploadFileFromDevice(onlineDevice3, targetFileNameBootInfoZip, bootinfoZipStream);
						// The stream is rewound because the upload left its position at the end.
						bootinfoZipStream.Position = 0;
						targetFolder = APEnvironment.Engine.TemporaryFileService.GetTempFolder(Guid.NewGuid().ToString());
						// The wanted entry is matched case-insensitively by application name plus
						// compile info suffix.
						string destFileName = Array.Find(UnzipFiles(bootinfoZipStream, targetFolder),
							x => (x.Item1.ToLowerInvariant() == (applicationName + Constants.SUFFIX_COMPILEINFO).ToLowerInvariant()))?.Item2;
						if (destFileName != null)
						{
							// Delete first because Move fails when the target exists.
							if (AuthFile.Exists(destPathBootInfo))
							{
								AuthFile.Delete(destPathBootInfo);
							}
							AuthFile.Move(destFileName, destPathBootInfo);
						}
					}
					// Update the guid file.
					using (AuthFileStream bootinfoGuidStream = AuthFile.OpenWrite(destPathBootInfoGuids))
					{
						// Only code and data GUIDs, bytes 16 to 47, are stored locally, without
						// the application or last IDs.
						bootinfoGuidStream.Write(guidByteArray, 16, 32);
					}
				}
				#endregion
			}
			finally
			{
				// Cleanup errors are swallowed so they do not hide an exception from the try
				// block.
				try
				{
					if (onlineDevice3 != null)
					{
						onlineDevice3.SharedDisconnect(objLockId);
					}
					// Delete folder such as: ".../AppData/Local/Temp/...".
					if (Directory.Exists(targetFolder))
					{
						Directory.Delete(targetFolder, true);
					}
				}
				catch { }// Silent exception handling.
			}
		}

		/// <summary>		
		/// Download existing compile information to device.		
		/// </summary>		
		/// <param name="applicationGuid">Resource application.</param>		
		public static void DownloadCompileInfoToDevice(Guid applicationGuid)
		{
			#region Connect online device

			IOnlineDevice3 onlineDevice3 = null;
			object objLockId = new object();
			string deleteFilePath = string.Empty;

			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			string srcFilePath = GetCompileInfoFilePath(applicationGuid, project.Path);
			// The missing local file is reported before any device connection is made.
			if (!AuthFile.Exists(srcFilePath))
			{
				throw new CompileInfoUpDownloadException(Properties.Resources.ErrorNoCompileInformation);
			}
			try
			{
				IMetaObjectStub objectStub = ObjectsHelper.GetHostStub(project.Handle, applicationGuid);
				onlineDevice3 = APEnvironment.OnlineMgr.GetOnlineDevice(objectStub.ObjectGuid) as IOnlineDevice3;
				onlineDevice3.SharedConnect(objLockId);
				string applicationName = ObjectsHelper.GetApplicationName(project.Handle, applicationGuid);

				#endregion

				#region Download Files

				string targetFileNameBootInfoZip, targetFileNameBootInfoGuids;
				GetCompileInfoRtsFilePaths(onlineDevice3, objectStub.ObjectGuid, applicationName,
					out targetFileNameBootInfoZip, out targetFileNameBootInfoGuids);

				// Download compressed file of compile information.
				deleteFilePath = APEnvironment.Engine.TemporaryFileService.GetTempFile(
					string.Format("{0}.{1}{2}", applicationName, applicationGuid, Constants.SUFFIX_COMPILEINFO), ".zip");
				// A single entry is packed under the name the upload side searches for.
				PackIntoZip(deleteFilePath, new string[] { srcFilePath }, new string[] { (applicationName + Constants.SUFFIX_COMPILEINFO) },
					Constants.COMPRESS_LEVEL);
				using (AuthFileStream srcStream = AuthFile.OpenRead(deleteFilePath))
				{
					DownloadFileToDevice(onlineDevice3, targetFileNameBootInfoZip, srcStream);
				}

				// Download corresponding GUIDs to the device.
				using (ChunkedMemoryStream memoryStream = new ChunkedMemoryStream())
				{
					// Bytes are written in the same 80-byte order the upload side parses.
					byte[] guidByteArray = applicationGuid.ToByteArray();
					memoryStream.Write(guidByteArray, 0, guidByteArray.Length);
					// Getting downloaded Guids from memeoryGuid.
					Guid codeGuid, dataGuid;
					APEnvironment.LanguageModelMgr.GetDownloadIds(applicationGuid, out codeGuid, out dataGuid);
					// Getting saved Guids from memoryGuids.
					Guid lastCodeGuid, lastDataGuid;
					APEnvironment.LanguageModelMgr.GetLastDownloadIds(applicationGuid, out lastCodeGuid, out lastDataGuid);

					byte[] codeGuidByteArray = codeGuid.ToByteArray();
					byte[] dataGuidByteArray = dataGuid.ToByteArray();
					byte[] lastCodeGuidByteArray = lastCodeGuid.ToByteArray();
					byte[] lastDataGuidByteArray = lastDataGuid.ToByteArray();
					// Write exsiting Guids.
					memoryStream.Write(codeGuidByteArray, 0, codeGuidByteArray.Length);
					memoryStream.Write(dataGuidByteArray, 0, dataGuidByteArray.Length);
					// Write last existing Guids.
					memoryStream.Write(lastCodeGuidByteArray, 0, lastCodeGuidByteArray.Length);
					memoryStream.Write(lastDataGuidByteArray, 0, lastDataGuidByteArray.Length);
					// Download GUID file.
					DownloadFileToDevice(onlineDevice3, targetFileNameBootInfoGuids, memoryStream);
				}

				#endregion
			}
			finally
			{
				// Disconnect and temp file removal run even when the transfer fails.
				try
				{
					if (onlineDevice3 != null)
					{
						onlineDevice3.SharedDisconnect(objLockId);
					}
					// Delete the temporary file.
					if (AuthFile.Exists(deleteFilePath))
					{
						AuthFile.Delete(deleteFilePath);
					}
				}
				catch { }// Silent exception handling.
			}
		}

		/// <summary>		
		/// Upload file (specified by targetFileName) from device.		
		/// </summary>		
		/// <param name="onlineDevice">Online device.</param>		
		/// <param name="targetFileName">File to be uploaded.</param>		
		/// <param name="stream">Destinated stream.</param>		
		private static void UploadFileFromDevice(IOnlineDevice3 onlineDevice, string targetFileName, Stream stream)
		{
			IFileUpload2 fileUpload = (IFileUpload2)onlineDevice.CreateFileUpload(stream, targetFileName);
			// Checked transfer is turned off when the upload supports it.
			if (fileUpload is ICheckedFileTransfer info)
			{
				info.DisableCheckedFileTransfer();
			}
			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
			progress.Abortable = false;
			IAsyncResult result = fileUpload.BeginUpload(true, null, null);
			try
			{
				long progressCompleted = 0;
				bool isFirstInvoke = true;
				// A placeholder task of size 1 is used until the real length is known.
				progress.NextTask(targetFileName, 1, string.Empty);

				// Polls the transfer, pumping UI messages between waits so the window stays
				// responsive.
				while (!result.AsyncWaitHandle.WaitOne((int)Constants.ASYNC_WAITING_TIME, false))
				{
					// Update the progress bar.
					UploadProgress info2;
					long lCompleted, lTotal;
					fileUpload.GetProgress(result, out info2, out lCompleted, out lTotal);

					switch (info2)
					{
						case UploadProgress.InProgressInit:
							progress.TaskProgress(Properties.Resources.FileUploadStateInitializing, 0);
							break;

						case UploadProgress.InProgressUpload:
							// The real task size is only known once the transfer reports progress,
							// so it is set on the first report.
							if (isFirstInvoke)
							{
								// Get the information of the file's length from third function.
								progress.NextTask(targetFileName, (int)lTotal, Constants.STR_BYTES);
								isFirstInvoke = false;
							}

							// Calculate the percentage information.
							string percentageInfo = string.Format(
								Properties.Resources.FileUploadStateUploading,
								lCompleted,
								lTotal,
								lCompleted * Constants.PERCENT_MULTIPLE / lTotal,
								CultureInfo.InvariantCulture);
							// Update the progress bar.
							progress.TaskProgress(percentageInfo, (int)(lCompleted - progressCompleted));
							// Progress is fed as deltas, so the last total is kept.
							progressCompleted = lCompleted;
							break;

						case UploadProgress.InProgressFinish:
							progress.TaskProgress(Properties.Resources.FileUploadStateFinish, 0);
							break;
					}
					// User cancelation operation.
					if (progress.Aborting) fileUpload.CancelUpload(result);

					// Process events in main thread.
					Application.DoEvents();
				}
				fileUpload.EndUpload(result);
			}
			catch (Exception e)
			{
				// Any failure, cancellation included, is wrapped in one exception type.
				throw new CompileInfoUpDownloadException(Properties.Resources.ErrorUploadFileNotExistsOrErrorOccured, e);
			}
			finally
			{
				progress.Finish();
			}
		}

		/// <summary>		
		/// Download file (specified by targetFileName) to device.		
		/// </summary>		
		/// <param name="onlineDevice">Online device.</param>		
		/// <param name="targetFileName">File to be downloaded.</param>		
		/// <param name="stream">Source stream storing the current downloaded content.</param>		
		private static void DownloadFileToDevice(IOnlineDevice3 onlineDevice, string targetFileName, Stream stream)
		{
			// Mirrors the upload routine with download types and messages.
			IFileDownload2 fileDownload = (IFileDownload2)onlineDevice.CreateFileDownload(stream, targetFileName);
			if (fileDownload is ICheckedFileTransfer info)
			{
				info.DisableCheckedFileTransfer();
			}
			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
			progress.Abortable = false;
			IAsyncResult result = fileDownload.BeginDownload(true, null, null);
			try
			{
				long progressCompleted = 0;
				bool isFirstInvoke = true;
				progress.NextTask(targetFileName, 1, string.Empty);

				while (!result.AsyncWaitHandle.WaitOne((int)Constants.ASYNC_WAITING_TIME, false))
				{
					// Update the progress bar.
					DownloadProgress info2;
					long lCompleted, lTotal;
					fileDownload.GetProgress(result, out info2, out lCompleted, out lTotal);

					switch (info2)
					{
						case DownloadProgress.InProgressInit:
							progress.TaskProgress(Properties.Resources.FileDownloadStateInitializing, 0);
							break;

						case DownloadProgress.InProgressDownload:
							if (isFirstInvoke)
							{
								// Get the information of the file's length from third function.
								progress.NextTask(targetFileName, (int)lTotal, Constants.STR_BYTES);
								isFirstInvoke = false;
							}

							// Calculate the percentage information.
							string percentageInfo = string.Format(
								Properties.Resources.FileDownloadStateDownloading,
								lCompleted,
								lTotal,
								lCompleted * Constants.PERCENT_MULTIPLE / lTotal,
								CultureInfo.InvariantCulture);
							// Update the progress bar.
							progress.TaskProgress(percentageInfo, (int)(lCompleted - progressCompleted));
							progressCompleted = lCompleted;
							break;

						case DownloadProgress.InProgressFinish:
							progress.TaskProgress(Properties.Resources.FileDownloadStateFinish, 0);
							break;
					}
					if (progress.Aborting) fileDownload.CancelDownload(result);

					// Process events in main thread.
					Application.DoEvents();
				}
				fileDownload.EndDownload(result);
			}
			catch (Exception e)
			{
				throw new CompileInfoUpDownloadException(Properties.Resources.ErrorDownloadErrorOccured, e);
			}
			finally
			{
				progress.Finish();
			}
		}
		#endregion
	}
}
