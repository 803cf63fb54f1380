/*
 * Copies a host directory tree to a runtime device's file system. The public
 * DownloadDirectoriesRecursively checks the connection, makes sure the target root exists and
 * lists it. It then walks each host subdirectory, creating missing runtime directories and
 * recursing, before it sends the top-level files, and the first failure stops the run. Each file
 * goes through CanDoFileDownload, which may delete an existing remote copy, then the ProcessFile
 * hook, then an asynchronous download polled until done. The public method sets _incrementValue
 * before any file is sent, and ProcessDownload uses it to scale progress.
 */
namespace PelreLin.FwPkg.Update
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Utilities;
    using PelreLin.FwPkg.Update.Contract;
    using PelreLin.FwPkg.Update.Exception;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;

    class FileDownloadService : IFileDownloadService
    {
        /// <summary>
        /// The stored answer under this key is reset at the start of each public run, so a choice
        /// from an earlier run is not reused.
        /// </summary>
        private readonly string APPLY_TO_ALL_FILES = "ApplyToAllFiles";
        /// <summary>
        /// Poll interval in milliseconds while GetDirectoryInfosRT waits for a listing.
        /// </summary>
        private const int SLEEP_TIME = 100;
        /// <summary>
        /// Milliseconds DoDownload waits on the transfer handle between progress polls and abort
        /// checks.
        /// </summary>
        private const int WAIT_ONE_TIME = 10;
        protected readonly IProgressCallback2 _processCallback;
        /* When downloading the APPLY TO ALL question, this is to be stored */
        protected IMessageServiceWithKeys _msgService;
        /// <summary>
        /// Value of IDirInfo.Flag that an entry must have before DirectoryExistsRt counts it as a
        /// directory.
        /// </summary>
        private const uint DIRECTORY_FLAG = 2u;

        private static readonly log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        // Max delete wait time is 30 seconds
        private const long MAX_WAIT_TICKS = 300000000;
        /// <summary>
        /// Progress units given to each file: the span between the two progress constants divided
        /// by the number of files in the whole host tree. It is written by the public method and
        /// read by ProcessDownload.
        /// </summary>
        private double _incrementValue;

        /// <summary>
        /// Pairs a directory service with a completion marker for the delete wait: Infos stays null
        /// until CallbackDeleteRuntimeSync sets it to an empty array.
        /// </summary>
        internal class DirServiceStateInformation
        {
            public DirServiceStateInformation(IDirectoryFunctionService dirService) => DirService = dirService;
            public IDirectoryFunctionService DirService { get; }
            public IDirInfo[] Infos { set; get; }
        }

        /// <summary>
        /// A null callback is allowed, and every later use checks for null. When one is given it is
        /// marked abortable, and DoDownload and GetDirectoryInfosRT poll its Aborting flag.
        /// </summary>
        public FileDownloadService(IProgressCallback2 proressCallback, IMessageServiceWithKeys msgService)
        {
            _msgService = msgService;
            _processCallback = proressCallback;
            if (_processCallback is null)
                return;
            _processCallback.Abortable = true;
        }

        /// <summary>
        /// Returns false when the device is null or disconnected, when the target root can be
        /// neither found nor created, when a directory or file step fails, or when an exception
        /// escapes. All subdirectories are sent before any top-level file, and overwrite applies
        /// only to top-level files.
        /// </summary>
        public bool DownloadDirectoriesRecursively(IOnlineDevice3 onlineDevice, string stPathHost, string stPathRts, bool overwrite)
        {
            if (onlineDevice is null)
                return false;

            string[] directories = GetHostDirectories(stPathHost);
            string[] files = GetHostFiles(stPathHost);
            // Counts files across the whole tree, so the progress span is split over every file
            // that may be sent. Example: a span of 50 and 10 files gives 5 units per file. With no
            // files the quotient is infinite or NaN, but then no transfer reads it.
            Int32 allFilesCount = GetHostFilesCount(stPathHost, SearchOption.AllDirectories);
            _incrementValue = (Constants.MAX_UPDATE_PROGRESS_VALUE - Constants.UPDATE_FIRMWARE_PROGRESS_VALUE) / (double)allFilesCount;

            _processCallback?.NextTask(Resources.FileOperationPreparing, -1, string.Empty);

            // This is the only early return that calls Finish on the callback.
            if (!onlineDevice.IsConnected)
            {
                _processCallback?.Finish();
                log.ErrorFormat(CultureInfo.CurrentCulture, "Connection was not established!");
                return false;
            }

            try
            {
                _msgService?.ResetStoredResult(APPLY_TO_ALL_FILES);

                // The root is checked segment by segment first and is created only when some
                // segment is missing.
                if (!(DirectoryExistsRt(onlineDevice, stPathRts) || CreateRuntimeDirectoryNoUI(onlineDevice, stPathRts)))
                {
                    return false;
                }

                // This listing of the target root tells the later steps which subdirectories and
                // files already exist there. It can throw, and the catch below turns that into
                // false.
                IDirInfo[] directoryInfosRT = GetDirectoryInfosRT(onlineDevice, stPathRts, _processCallback);

                bool passed = DownloadDirectoriesToRT(onlineDevice, stPathRts, directories, directoryInfosRT);

                if (passed)
                {
                    passed = DownloadFilesToRT(onlineDevice, stPathRts, files, directoryInfosRT, overwrite);
                }

                return passed;
            }
            catch (System.Exception exp)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Failed in DownloadDirectorysRecurisively: {0}", exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Stops at the first file that fails. A file skipped because it already exists counts as
        /// success.
        /// </summary>
        private bool DownloadFilesToRT(IOnlineDevice3 onlineDevice, string stPathRts, string[] hostFiles, IDirInfo[] directoryInfosRT, bool overwrite)
        {
            var passed = true;
            foreach (string hostFile in hostFiles)
            {
                if (!DownloadFileToRT(onlineDevice, hostFile, stPathRts, directoryInfosRT, _processCallback, overwrite))
                {
                    passed = false;
                    break;
                }
            }

            return passed;
        }

        /// <summary>
        /// Each host directory maps to a runtime path named after its last segment under stPathRts.
        /// </summary>
        private bool DownloadDirectoriesToRT(IOnlineDevice3 onlineDevice, string stPathRts, string[] hostDirectories, IDirInfo[] directoryInfosRT)
        {
            var passed = true;
            foreach (string directory in hostDirectories)
            {
                string stPathRtsName = GetFileNameRt(stPathRts, directory);

                if (!DownloadDirectoriesRecursively(onlineDevice, directory, stPathRtsName, directoryInfosRT, _processCallback))
                {
                    passed = false;
                    break;
                }
            }

            return passed;
        }

        /// <summary>
        /// Example: ("/data", @"C:\pkg\fw") gives "/data/fw", ("/data/", same) also gives
        /// "/data/fw", and ("", same) gives just "fw".
        /// </summary>
        private static string GetFileNameRt(string stPathRts, string curFilePath)
        {
            string stFileName = Path.GetFileName(curFilePath);
            if (stPathRts != string.Empty)
            {
                stFileName = stPathRts.EndsWith("/", StringComparison.InvariantCulture) ? stPathRts + stFileName : stPathRts + "/" + stFileName;
            }

            return stFileName;
        }

        /// <summary>
        /// infos is the listing of the parent runtime directory and decides whether this one must
        /// be created. Files here are sent with overwrite false, so copies already on the runtime
        /// stay as they are.
        /// </summary>
        private bool DownloadDirectoriesRecursively(IOnlineDevice3 onlineDevice, string stPathHost, string stPathRts, IDirInfo[] infos, IProgressCallback cb)
        {
            if (!DirectoryExistsRt(stPathHost, infos))
            {
                cb?.NextTask(stPathRts, -1, string.Empty);

                if (!CreateRuntimeDirectoryNoUI(onlineDevice, stPathRts))
                {
                    return false;
                }
            }

            string[] subDirectories = System.IO.Directory.GetDirectories(stPathHost);

            // This listing of the directory just checked or created serves both the
            // child-directory checks and the file-existence checks below.
            IDirInfo[] subInfos = GetDirectoryInfosRT(onlineDevice, stPathRts, cb);

            foreach (string subDirectory in subDirectories)
            {
                // The host paths here are already rooted, because they come from FullName, so
                // Path.Combine returns subDirectory unchanged.
                string stSubPathHost = Path.Combine(stPathHost, subDirectory);

                // Runtime paths always use "/", whatever separator the host uses.
                string stSubPathRts = stPathRts + "/" + Path.GetFileName(subDirectory);

                if (subInfos == null || !DownloadDirectoriesRecursively(onlineDevice, stSubPathHost, stSubPathRts, subInfos, cb))
                {
                    return false;
                }
            }

            string[] filesFromHost = System.IO.Directory.GetFiles(stPathHost);
            foreach (string stPathAndFileNameHost in filesFromHost)
            {
                if (!DownloadFileToRT(onlineDevice, stPathAndFileNameHost, stPathRts, subInfos, cb, false))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Errors are only logged. The caller goes on to download whether or not the delete worked.
        /// </summary>
        private void DeleteRuntimeFileSync(IOnlineDevice3 onlineDev, string stFilePath, bool bIsDirectory)
        {
            IDirectoryFunctionService dirService = onlineDev.CreateDirFunctionService();
            try
            {
                DirServiceStateInformation state = new DirServiceStateInformation(onlineDev.CreateDirFunctionService());
                // Runtime paths use forward slashes, so backslashes are converted.
                var stFilePathreplace = stFilePath.Replace("\\", "/");
                if (bIsDirectory)
                {
                    var result = dirService.BeginDeleteDir(new AsyncCallback(CallbackDeleteRuntimeSync), state, stFilePathreplace);
                    // BeginDeleteDir currently operates always asynchronously, but anyway to be sure...
                    if (result.CompletedSynchronously)
                        CallbackDeleteRuntimeSync(result);
                }
                else
                {
                    var result = dirService.BeginDeleteFile(new AsyncCallback(CallbackDeleteRuntimeSync), state, stFilePathreplace);
                    // BeginDeleteFile currently operates always asynchronously, but anyway to be sure...
                    if (result.CompletedSynchronously)
                        CallbackDeleteRuntimeSync(result);
                }

                // Busy-waits, pumping UI messages, until the callback sets state.Infos or
                // MAX_WAIT_TICKS pass. At 100 ns per tick, 300,000,000 ticks is 30 s, and after a
                // timeout the method returns without an error.
                long startTick = DateTime.Now.Ticks;
                while (state.Infos == null)
                {
                    Application.DoEvents();
                    if ((DateTime.Now.Ticks - startTick) > MAX_WAIT_TICKS)
                        break;
                }
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Error_DeleteRuntimeSyncFailed: {0}-{1}", stFilePath, ex.Message);
            }
        }
        /// <summary>
        /// The finally sets Infos even when EndDeleteFile throws, so the wait loop in
        /// DeleteRuntimeFileSync ends once this callback has run.
        /// </summary>
        private void CallbackDeleteRuntimeSync(IAsyncResult result)
        {
            DirServiceStateInformation state = result.AsyncState as DirServiceStateInformation;
            try
            {
                state.DirService.EndDeleteFile(result);
            }
            catch (System.Exception ex)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Error_FileDeletingCallbackFailed: {0}", ex.Message);
            }
            finally
            {
                if (state != null)
                {
                    state.Infos = new IDirInfo[0];
                }
            }
        }
        /// <summary>
        /// Returns true both after a finished transfer and when CanDoFileDownload declines the
        /// file. A missing host file raises PkgException, which the catch turns into false.
        /// </summary>
        private bool DownloadFileToRT(IOnlineDevice3 onlineDevice, string stPathAndFileNameHost, string stPathRts, IDirInfo[] dirInfosRts, IProgressCallback cb, bool overwrite)
        {
            var readonlyAttribute = false;
            string fileName = Path.GetFileName(stPathAndFileNameHost);
            try
            {
                FileInfo fileInfo = new FileInfo(stPathAndFileNameHost);

                if (!fileInfo.Exists)
                {
                    log.ErrorFormat(CultureInfo.CurrentCulture, "File does not exist:{0}", stPathAndFileNameHost);
                    throw new PkgException(Resources.NoFile);
                }

                if (CanDoFileDownload(onlineDevice, stPathRts, dirInfosRts, overwrite, fileName))
                {
                    FileAccess fileAccess = FileAccess.ReadWrite;
                    // A read-only host file is opened for reading only and has its attribute
                    // cleared during the transfer. The finally sets the attribute back even when
                    // the transfer fails.
                    readonlyAttribute = fileInfo.IsReadOnly;
                    if (readonlyAttribute)
                    {
                        fileAccess = FileAccess.Read;
                        fileInfo.IsReadOnly = false;
                    }

                    using (Stream authFileStream = new AuthFileStream(stPathAndFileNameHost, FileMode.Open, fileAccess))
                    {
                        // Runs before the download object is created, so a derived class can
                        // rewrite the stream first.
                        ProcessFile(authFileStream);

                        // Building the path to download the file to:
                        stPathRts = stPathRts != string.Empty ? stPathRts + "/" + fileName : fileName;

                        var fileDownload = CreateFileDownload(onlineDevice, authFileStream, stPathRts, stPathAndFileNameHost);
                        if (fileDownload is null)
                            return false;

                        IAsyncResult asyncResult = fileDownload.BeginDownload(true, null, null);
                        // DoDownload returns false on abort, or on an error once the device has
                        // disconnected. In other cases EndDownload finishes the transfer, and any
                        // exception it throws is logged by the catch.
                        if (!DoDownload(ref asyncResult, fileDownload, cb, fileName, stPathAndFileNameHost, onlineDevice, fileInfo))
                            return false;

                        fileDownload.EndDownload(asyncResult);
                    }
                }
                return true;
            }
            catch (System.Exception exp)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Error_DownloadFailedNotStarted:{0}-{1}", stPathAndFileNameHost, exp.Message);
                return false;
            }
            finally
            {
                if (readonlyAttribute)
                {
                    new FileInfo(stPathAndFileNameHost).IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Returns null when creation throws or the created object is not an IFileDownload2.
        /// Checked transfer is switched off wherever the object supports it.
        /// </summary>
        private IFileDownload2 CreateFileDownload(IOnlineDevice2 onlineDevice, Stream authFileStream, string stPathRts, string stPathAndFileNameHost)
        {
            IFileDownload2 fileDownload;
            try
            {
                fileDownload = onlineDevice.CreateFileDownload(authFileStream, stPathRts) as IFileDownload2;

                ICheckedFileTransfer checkedFileTransfer = fileDownload as ICheckedFileTransfer;
                if (checkedFileTransfer != null)
                {
                    checkedFileTransfer.DisableCheckedFileTransfer();
                }

            }
            catch (System.Exception exp)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Failed to initiate IFileDownload2: {0}-{1}", stPathAndFileNameHost, exp.Message);
                return null;
            }

            return fileDownload;
        }

        /// <summary>
        /// Returns false when the user aborts, which also cancels the transfer, or when an
        /// exception occurs and the device is no longer connected. An exception while still
        /// connected is logged and gives true.
        /// </summary>
        private bool DoDownload(ref IAsyncResult asyncResult, IFileDownload2 fileDownload, IProgressCallback cb, string fileName, string stPathAndFileNameHost, IOnlineDevice onlineDevice, FileInfo fileInfo)
        {
            long totalBytesSent = 0;
            try
            {
                while (!asyncResult.AsyncWaitHandle.WaitOne(WAIT_ONE_TIME, false))
                {
                    fileDownload.GetProgress(asyncResult, out DownloadProgress progress, out long bytesSent, out long totalBytes);
                    switch (progress)
                    {
                        case DownloadProgress.BufferSent:
                            ProcessDownload(bytesSent, ref totalBytesSent, cb, fileName, fileInfo);
                            break;
                    }

                    if (cb != null && cb.Aborting)
                    {
                        fileDownload.CancelDownload(asyncResult);
                        log.ErrorFormat(CultureInfo.CurrentCulture, "Error_DownloadCancel");
                        return false;
                    }

                    Application.DoEvents();
                }
            }
            catch (System.Exception exp)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Error_DownloadFailedDuringOperation:{0}-{1}", stPathAndFileNameHost, exp.Message);
                if (!onlineDevice.IsConnected)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Example: with 5 units per file and a 1000-byte file, bytesSent going from 0 to 400
        /// reports round(5 × 400 / 1000) = 2, and from 400 to 1000 reports round(5 × 600 / 1000) =
        /// 3. Each step is rounded by itself, and a counter that does not grow reports nothing.
        /// </summary>
        private void ProcessDownload(long bytesSent, ref long totalBytesSent, IProgressCallback cb, string fileName, FileInfo fileInfo)
        {
            if (bytesSent > totalBytesSent)
            {
                cb?.TaskProgress(fileName, (int)Math.Round(_incrementValue * (bytesSent - totalBytesSent) / (double)fileInfo.Length, 0));
                totalBytesSent = bytesSent;
            }
        }

        /// <summary>
        /// Called with the opened stream before the download object is created. It does nothing
        /// here.
        /// </summary>
        protected virtual void ProcessFile(Stream authFileStream)
        {
            // Nothing to do here. Derived class should implement if needed.
        }

        /// <summary>
        /// Not on the runtime: true. On the runtime with overwrite: the remote copy is deleted,
        /// then true. On the runtime without overwrite: false.
        /// </summary>
        private bool CanDoFileDownload(IOnlineDevice3 onlineDevice, string stPathRts, IDirInfo[] dirInfosRts, bool overwrite, string fileName)
        {
            bool fileExists = FileExistsRt(dirInfosRts, fileName);

            if (fileExists && overwrite)
            {
                string stPathAndFileName = stPathRts + "/" + fileName;
                DeleteRuntimeFileSync(onlineDevice, stPathAndFileName, false);
            }
            return (!fileExists) || overwrite;
        }

        /// <summary>
        /// Polls every 100 ms while pumping UI messages. An abort cancels the request and returns
        /// an empty array, and a null result throws InvalidOperationException, so this never
        /// returns null.
        /// </summary>
        private static IDirInfo[] GetDirectoryInfosRT(IOnlineDevice3 onlineDevice, string stPathRT, IProgressCallback cb)
        {
            IDirectoryFunctionService dirFunctionService = onlineDevice.CreateDirFunctionService();

            IAsyncResult asRes = dirFunctionService.BeginGetDirectoryInfos(null, null, stPathRT, true);

            while (!asRes.IsCompleted)
            {
                if (cb != null && cb.Aborting)
                {
                    dirFunctionService.CancelGetDirectoryInfo(asRes);
                    List<IDirInfo> infos = new List<IDirInfo>();
                    return infos.ToArray();
                }

                Application.DoEvents();
                Thread.Sleep(SLEEP_TIME);
            }

            return dirFunctionService.EndGetDirectoryInfo(asRes) ?? throw new InvalidOperationException("Failed to get directory info from runtime");
        }

        /// <summary>
        /// Returns false only when connecting or creating throws. A failing SharedDisconnect is
        /// logged inside its own try, so it neither changes the outcome nor escapes.
        /// </summary>
        private bool CreateRuntimeDirectoryNoUI(IOnlineDevice3 onlineDevice, string stDirName)
        {
            IDirectoryFunctionService dirFunctionService = onlineDevice.CreateDirFunctionService();
            try
            {
                onlineDevice.SharedConnect(dirFunctionService);
                stDirName = stDirName.Replace('\\', '/');
                dirFunctionService.CreateDirectory(stDirName);
            }
            catch (System.Exception exp)
            {
                log.ErrorFormat(CultureInfo.CurrentCulture, "Error_CreateRuntimeDirFailed: {0}-{1}", stDirName, exp.Message);
                return false;
            }
            finally
            {
                try
                {
                    onlineDevice.SharedDisconnect(dirFunctionService);
                }
                catch (System.Exception exp)
                {
                    log.ErrorFormat(CultureInfo.CurrentCulture, "Failed to Disconnect: {0}", exp.Message);
                }
            }

            return true;
        }

        /// <summary>
        /// Compares names ignoring case and does not look at the entry's flag, so a directory of
        /// the same name also counts. A null listing gives false.
        /// </summary>
        private static bool FileExistsRt(IDirInfo[] dirInfosRts, string fileName)
        {
            var fileExistsRt = false;

            if (dirInfosRts != null)
            {
                for (int i = 0; i < dirInfosRts.Length; i++)
                {
                    if (dirInfosRts[i].Name.ToUpperInvariant() == Path.GetFileName(fileName.ToUpperInvariant()))
                    {
                        fileExistsRt = true;
                        break;
                    }
                }
            }

            return fileExistsRt;
        }

        /// <summary>
        /// Checks each path segment against the listing of its parent directory, starting at the
        /// root listing.
        /// </summary>
        private static bool DirectoryExistsRt(IOnlineDevice3 onlineDevice, string stPathRt)
        {
            if (stPathRt.StartsWith("/", StringComparison.InvariantCulture) && stPathRt.StartsWith("\\", StringComparison.InvariantCulture))
            {
                stPathRt = stPathRt.Insert(0, "/");
            }

            // Example for "/a/b": the parts are "a" and "b". "a" is looked up in the root listing,
            // then the listing of "a" is fetched to look up "b". A path with no segments returns
            // true.
            IDirInfo[] dirInfosRts = GetDirectoryInfosRT(onlineDevice, "", null);

            char[] separators = { '/', '\\'};
            string[] parts = stPathRt.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            string currentPath = string.Empty;
            foreach (string part in parts)
            {
                if (currentPath != string.Empty)
                {
                    dirInfosRts = GetDirectoryInfosRT(onlineDevice, currentPath, null);
                }

                if (!DirectoryExistsRt(part, dirInfosRts))
                {
                    return false;
                }

                currentPath = GetFileNameRt(currentPath, part);
            }

            return true;
        }

        /// <summary>
        /// An entry matches only when its flag equals DIRECTORY_FLAG and its last segment equals
        /// the last segment of stPathHost, ignoring case. A null listing gives false.
        /// </summary>
        private static bool DirectoryExistsRt(string stPathHost, IDirInfo[] infos)
        {
            var existsRt = false;

            if (infos != null)
            {
                string hostDirectoryName = Path.GetFileName(stPathHost);
                for (int i = 0; i < infos.Length; i++)
                {
                    IDirInfo info = infos[i];
                    if ((info.Flag == DIRECTORY_FLAG) &&
                        Path.GetFileName(info.Name).Replace("\\", "/").Equals(hostDirectoryName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        existsRt = true;
                        break;
                    }
                }
            }

            return existsRt;
        }

        /// <summary>
        /// Returns top-level files only, as full paths. It is virtual so a derived class can supply
        /// its own list.
        /// </summary>
        protected virtual string[] GetHostFiles(string stPathHost)
        {
            var filePaths = new List<string>();
            var di = new DirectoryInfo(stPathHost);
            foreach (FileInfo fi in di.GetFiles())
            {
                filePaths.Add(fi.FullName);
            }

            return filePaths.ToArray();
        }

        /// <summary>
        /// The public method passes AllDirectories, so the count covers the whole tree used for
        /// progress.
        /// </summary>
        protected virtual int GetHostFilesCount(string stPathHost, SearchOption searchOption)
        {
            var di = new DirectoryInfo(stPathHost);
            return di.GetFiles("*", searchOption).Length;
        }

        /// <summary>
        /// Returns top-level directories only, as full paths. The recursive step relies on these
        /// paths being rooted.
        /// </summary>
        protected virtual string[] GetHostDirectories(string stPathHost)
        {
            var dirPaths = new List<string>();
            var di = new DirectoryInfo(stPathHost);
            foreach (DirectoryInfo nextDi in di.GetDirectories())
            {
                dirPaths.Add(nextDi.FullName);
            }

            return dirPaths.ToArray();
        }
    }
}
