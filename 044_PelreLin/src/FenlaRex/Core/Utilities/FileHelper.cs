/*
 * Moves files between the host and a connected runtime device, and also provides path-string
 * helpers and lookups in a settings INI file. DownloadFileToRT and UploadFileFromRT follow the
 * same pattern. Each opens an AuthFileStream on the host file and asks the device for a transfer
 * object. Each then starts the transfer asynchronously and polls it with a bounded loop that can
 * be aborted through the progress callback. Before an upload, IsRuntimeDirOrFileExists confirms
 * the source exists by walking the runtime directory tree one path segment at a time, listing each
 * level through GetRuntimeDirs. Every failure is raised as a SeltaNixException that wraps the
 * cause.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;
using System.Threading;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.DiaException;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.Core.Utilities
{
    class FileHelper : IFileHelper, IUtility
    {
        /// <summary>
        /// Both transfer loops sleep 40 ms per poll, so 500 polls give about 20 seconds of sleep
        /// before the transfer is cancelled as timed out. Time spent in Application.DoEvents adds
        /// to that. GetRuntimeDirs does not use this limit.
        /// </summary>
        private const int MAX_WAIT_RESPONSE_COUNT = 500;
        /// <summary>
        /// GetSystemPath combines this folder and the INI name below under
        /// ComponentManager.Singleton.RootFolder, giving
        /// RootFolder/Settings/RepositoryLocations.ini.
        /// </summary>
        private const string SETTING_FOLDER_NAME = "Settings";
        private const string REPO_LOCATIONS_INI_NAME = "RepositoryLocations.ini";
        /// <summary>
        /// GetSystemPath falls back to this section only when the INI file has no section named
        /// after the current profile.
        /// </summary>
        private const string DEFAULT_SECTION_NAME = "Default";
        /// <summary>
        /// This is the single shared instance; the private constructor leaves Instance as the only
        /// way to reach it.
        /// </summary>
        static FileHelper instance = new FileHelper();
        /// <summary>
        /// GetFileName treats both separator characters as separators on any platform, so host
        /// paths and runtime-style paths split the same way.
        /// </summary>
        readonly char DirectorySeparatorChar = '\\';
        readonly char AltDirectorySeparatorChar = '/';

        #region private

        private FileHelper() { }

        #endregion

        #region public

        public static IFileHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 下载档案至 Runtime 系统
        /// </summary>
        /// <param name="onlineDevice">装置接口</param>
        /// <param name="dtFilePath">DT档案路径</param>
        /// <param name="rtFilePath">Runtime档案路径</param>
        /// <param name="progressCallback">控制讯息</param>
        /// <param name="disableAbort">是否取消任务</param>
        /// <param name="fromUIThread">是否在UI线程执行该任务</param>
        /// <returns></returns>
        public bool DownloadFileToRT(IOnlineDevice3 onlineDevice, string dtFilePath, string rtFilePath, IProgressCallback2 progressCallback, bool disableAbort = false, bool fromUIThread = true)
        {
            // Stays true unless the device returns no IFileDownload2; a transfer that times out
            // is cancelled and raised as an error.
            bool isResult = true;
            // Set only when the host file's read-only flag was cleared. The outer finally then
            // restores the flag on every exit path, including thrown errors.
            bool isSetReadOnly = false;
            try
            {
                FileInfo fileInfo = new FileInfo(dtFilePath);
                if (!fileInfo.Exists)
                {
                    string errMsg = string.Format("File does not exist: {0}", dtFilePath);
                    throw new SeltaNixException(string.Empty, string.Empty, errMsg, errMsg, null);
                }
                // A writable file is opened ReadWrite. A read-only file is opened Read only, and
                // its read-only attribute is cleared while the transfer runs.
                FileAccess fileAccess = FileAccess.ReadWrite;
                isSetReadOnly = fileInfo.IsReadOnly;
                if (isSetReadOnly)
                {
                    fileAccess = FileAccess.Read;
                    fileInfo.IsReadOnly = false;
                }
                // This method owns the stream. The inner catch closes it if creating the transfer
                // fails; otherwise the finally after the polling loop closes it.
                AuthFileStream authFileStream = new AuthFileStream(dtFilePath, FileMode.Open, fileAccess);

                IFileDownload2 fileDownload = null;
                try
                {
                    // If the device returns an object that is not an IFileDownload2, the method
                    // returns false. The outer finally still restores the read-only flag.
                    fileDownload = onlineDevice.CreateFileDownload(authFileStream, rtFilePath) as IFileDownload2;
                    if (null == fileDownload)
                    {
                        isResult = false;
                        return isResult;
                    }
                    // Checked transfer is optional. It is switched off only when the transfer
                    // object implements ICheckedFileTransfer.
                    ICheckedFileTransfer checkedFileTransfer = fileDownload as ICheckedFileTransfer;
                    if (null != checkedFileTransfer)
                    {
                        checkedFileTransfer.DisableCheckedFileTransfer();
                    }
                }
                catch (Exception ex)
                {
                    if (null != authFileStream)
                        authFileStream.Close();

                    string errMsg = string.Format("Failed to initiate IFileDownload2: {0}-{1}", dtFilePath, ex.Message);
                    throw new SeltaNixException(string.Empty, string.Empty, errMsg, errMsg, ex);
                }

                // The download starts asynchronously. The loop below polls IsCompleted instead of
                // blocking on the result.
                var asyncResult = fileDownload.BeginDownload(true, null, null);
                try
                {
                    int i = 0;
                    while (!asyncResult.IsCompleted && i < MAX_WAIT_RESPONSE_COUNT)
                    {
                        // Pumping the message queue keeps a UI-thread caller responsive. A
                        // worker-thread caller must pass fromUIThread false.
                        if (fromUIThread)
                        {
                            Application.DoEvents();
                        }
                        i++;
                        Thread.Sleep(40);

                        // Abort is checked only when disableAbort is false. Because the check
                        // short-circuits, progressCallback is never touched and may be null when
                        // disableAbort is true.
                        if (!disableAbort && progressCallback.Abortable && progressCallback.Aborting)
                        {
                            fileDownload.CancelDownload(asyncResult);
                            // This exception is caught below and rewrapped as a SeltaNixException,
                            // so callers see the cancel only as an inner exception.
                            throw new CancelledByUserException();
                        }
                    }
                    // Timed out after MAX_WAIT_RESPONSE_COUNT polls; the transfer is cancelled and
                    // an error is raised.
                    if (!asyncResult.IsCompleted)
                    {
                        fileDownload.CancelDownload(asyncResult);
                        throw new TimeoutException("Download did not complete in time.");
                    }
                }
                catch (Exception ex)
                {
                    string errMsg = string.Format("Error_DownloadFailedDuringOperation:{0}-{1}", dtFilePath, ex.Message);
                    throw new SeltaNixException(string.Empty, string.Empty, errMsg, errMsg, ex);
                }
                finally
                {
                    // Runs on every path, including cancel and timeout. The stream is closed and
                    // EndDownload is called on the same async result.
                    authFileStream.Close();
                    fileDownload.EndDownload(asyncResult);
                }
            }
            catch (Exception ex)
            {
                // Every exception from the block above is wrapped here, including
                // SeltaNixExceptions the inner catches already built. Callers therefore always get
                // the NotStarted message, with the earlier errors in the inner-exception chain.
                string errMsg = string.Format("Error_DownloadFailedNotStarted:{0}-{1}", dtFilePath, ex.Message);
                throw new SeltaNixException(string.Empty, string.Empty, errMsg, errMsg, ex);
            }
            finally
            {
                // A fresh FileInfo is used because the one above is scoped to the try block.
                if (isSetReadOnly)
                {
                    FileInfo fileInfo = new FileInfo(dtFilePath);
                    fileInfo.IsReadOnly = true;
                }
            }

            return isResult;
        }

        /// <summary>
        /// 从 Runtime 上传档案
        /// </summary>
        /// <param name="onlineDevice">装置接口</param>
        /// <param name="dtFilePath">DT档案路径</param>
        /// <param name="rtFilePath">Runtime档案路径</param>
        /// <param name="progressCallback">控制讯息</param>
        /// <param name="disableAbort">是否取消任务</param>
        /// <param name="fromUIThread">是否在UI线程执行该任务</param>
        /// <returns></returns>
        public bool UploadFileFromRT(IOnlineDevice22 onlineDevice, string dtFilePath, string rtFilePath, IProgressCallback2 progressCallback, bool disableAbort = false, bool fromUIThread = true)
        {
            bool isResult = true;
            // A new object serves as the session token. The same instance must reach
            // SharedDisconnect in the finally to pair with this SharedConnect.
            object session = new object();

            try
            {
                onlineDevice.SharedConnect(session);

                //檢查RT檔案
                string rtFileName = rtFilePath.Substring(rtFilePath.LastIndexOf("/") + 1, rtFilePath.Length - rtFilePath.LastIndexOf("/") - 1);
                // rtFileName is the text after the last '/': "/a/b.txt" gives "b.txt", and a path
                // with no slash is used whole. It appears only in the error message.
                if (!IsRuntimeDirOrFileExists(onlineDevice, rtFilePath, progressCallback, disableAbort, fromUIThread))
                {
                    string errMsg = string.Format("File does not exist: {0}", rtFileName);
                    throw new SeltaNixException(string.Empty, string.Empty, errMsg, errMsg, null);
                }
                //删除旧档案
                if (AuthFile.Exists(dtFilePath))
                {
                    // The old host file is deleted only after the runtime check passes, so a
                    // missing runtime file leaves the existing host copy untouched.
                    AuthFile.Delete(dtFilePath);
                }
                //建立存储档案的文件夹
                string dtParentDir = GetDirectoryName(dtFilePath);
                // For "C:\dir\f.txt", GetDirectoryName yields "C:\dir\". That directory is created
                // if absent, and a failure is wrapped with the directory name.
                if (!Directory.Exists(dtParentDir))
                {
                    try
                    {
                        Directory.CreateDirectory(dtParentDir);
                    }
                    catch (Exception ex)
                    {
                        string errMsg = string.Format("Failed to create directory: {0}", dtParentDir);
                        throw new SeltaNixException(string.Empty, string.Empty, errMsg, errMsg, ex);
                    }
                }

                // FileMode.Create creates the host file or truncates an existing one; the upload
                // writes its data into this stream.
                AuthFileStream authFileStream = new AuthFileStream(dtFilePath, FileMode.Create);
                IFileUpload4 fileUpload = null;
                try
                {

                    fileUpload = onlineDevice.CreateFileUpload(authFileStream, rtFilePath) as IFileUpload4;
                }
                catch (Exception ex)
                {
                    if (null != authFileStream)
                        authFileStream.Close();

                    string errMsg = string.Format("Failed to initiate IFileUpload4: {0}-{1}", dtFilePath, ex.Message);
                    throw new SeltaNixException(string.Empty, string.Empty, errMsg, errMsg, ex);
                }
                // The upload object receives the host path as well as the stream.
                fileUpload.SetHostPath(dtFilePath);
                ICheckedFileTransfer checkedFileTransfer = fileUpload as ICheckedFileTransfer;
                if (null != checkedFileTransfer)
                {
                    checkedFileTransfer.DisableCheckedFileTransfer();
                }

                // As with download, the upload is started asynchronously and polled with the same
                // 40 ms step and 500-poll limit.
                var asyncResult = fileUpload.BeginUpload(true, null, null);

                try
                {
                    int i = 0;

                    while (!asyncResult.IsCompleted && i < MAX_WAIT_RESPONSE_COUNT)
                    {
                        if (fromUIThread)
                        {
                            Application.DoEvents();
                        }
                        i++;
                        Thread.Sleep(40);

                        // On abort the partial host file is deleted. The stream is closed and set
                        // to null first so the file is no longer held open, and the finally skips
                        // a second Close.
                        if (!disableAbort && progressCallback.Abortable && progressCallback.Aborting)
                        {
                            fileUpload.CancelUpload(asyncResult);
                            if (AuthFile.Exists(dtFilePath))
                            {
                                authFileStream.Close();
                                authFileStream = null;
                                AuthFile.Delete(dtFilePath);
                            }
                            throw new CancelledByUserException();
                        }
                    }
                    // Timed out without completing; the upload is cancelled, the partial host file
                    // removed and an error raised.
                    if (!asyncResult.IsCompleted)
                    {
                        // Same cleanup as the abort branch: close, null out, delete the partial
                        // file, then raise a timeout.
                        fileUpload.CancelUpload(asyncResult);
                        if (AuthFile.Exists(dtFilePath))
                        {
                            authFileStream.Close();
                            authFileStream = null;
                            AuthFile.Delete(dtFilePath);
                        }
                        throw new TimeoutException("Upload did not complete in time.");
                    }
                }
                catch (Exception ex)
                {
                    string errMsg = string.Format("Error_UploadFailedDuringOperation:{0}-{1}", dtFilePath, ex.Message);
                    throw new SeltaNixException(string.Empty, string.Empty, errMsg, errMsg, ex);
                }
                finally
                {
                    // The stream is null here only when the cancel or timeout branch already
                    // closed it.
                    if (null != authFileStream)
                    {
                        //AuthFileStream.Close() 如果 BackgroundStream 中已经存储一个压缩档，则压缩压缩锁档时会压在 Close() 动作
                        authFileStream.Close();
                    }

                    // EndUpload is called on every path, after the stream is closed.
                    fileUpload.EndUpload(asyncResult);
                }
            }
            catch (Exception ex)
            {
                string errMsg = string.Format("Error_UploadFailedNotStarted:{0}-{1}", dtFilePath, ex.Message);
                throw new SeltaNixException(string.Empty, string.Empty, errMsg, errMsg, ex);
            }
            finally
            {
                // Disconnect errors are swallowed so they cannot replace an exception already
                // propagating from the transfer.
                try
                {
                    //因为后面 DelayWhenTargetBusy 之前会调用 CheckConnection, 会有消息框说 Connection 已逾时, Bug著录号 #2407
                    //主要由于此处未确认 DownloadFileToRT() 里的 Http 任务是否完成就进行 Session 的释放
                    onlineDevice.SharedDisconnect(session);
                }
                catch { }
            }

            return isResult;
        }

        /// <summary>
        /// 判断文件或目录是否存在于Runtime中
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="filePath"></param>
        /// <param name="progressCallback"></param>
        /// <param name="disableAbort"></param>
        /// <param name="fromUIThread"></param>
        /// <returns></returns>
        public bool IsRuntimeDirOrFileExists(IOnlineDevice22 onlineDevice, string filePath, IProgressCallback2 progressCallback, bool disableAbort = false, bool fromUIThread = true)
        {
            //获取Rt的根目录
            var rootFolder = GetRuntimeDirs(onlineDevice, "", progressCallback, disableAbort, fromUIThread);

            // A null root listing, such as when GetRuntimeDirs was aborted through
            // progressCallback, is reported as "does not exist".
            if (null == rootFolder)
            {
                return false;
            }

            // An empty path gives false, even though the root listing has already been fetched.
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            // The walk starts at the runtime root, with an empty string as the parent path.
            return IsSubFolderOrFileExists(onlineDevice, filePath, "", rootFolder, progressCallback, disableAbort, fromUIThread);
        }
        #endregion

        #region private
        /// <summary>
        /// Lists the entries of dir on the device, where "" means the root. It polls every 100 ms
        /// with no count limit, so only an abort through progressCallback ends an unfinished
        /// listing early; in that case it returns null.
        /// </summary>
        private IDirInfo[] GetRuntimeDirs(IOnlineDevice22 onlineDevice, string dir, IProgressCallback2 progressCallback, bool disableAbort, bool fromUIThread)
        {
            IDirInfo[] dirs = null;
            IDirectoryFunctionService fs = onlineDevice.CreateDirFunctionService();
            
            var result = fs.BeginGetDirectoryInfos(null, null, dir, true);

            while (!result.IsCompleted)
            {
                if (!disableAbort && progressCallback.Abortable && progressCallback.Aborting)
                {
                    fs.CancelGetDirectoryInfo(result);
                    return dirs;
                }
                if (fromUIThread) 
                {
                    Application.DoEvents();
                }
                Thread.Sleep(100);
            }
            dirs = fs.EndGetDirectoryInfo(result);
            return dirs;
        }
        /// <summary>
        /// 递归判断目录或文件是否存在
        /// </summary>
        /// <param name="onlineDevice"></param>
        /// <param name="filePath"></param>
        /// <param name="parentDir"></param>
        /// <param name="parentDirs"></param>
        /// <param name="progressCallback"></param>
        /// <param name="disableAbort"></param>
        /// <param name="fromUIThread"></param>
        /// <returns></returns>
        private bool IsSubFolderOrFileExists(IOnlineDevice22 onlineDevice, string filePath, string parentDir, IDirInfo[] parentDirs, IProgressCallback2 progressCallback, bool disableAbort, bool fromUIThread)
        {
            // A null listing means a sub-level listing was aborted, so the path is reported as
            // absent.
            if (parentDirs == null)
            {
                return false;
            }

            // Leading slashes are trimmed and the path is split at the first '/'. For
            // "/PlcLogic/App/x.txt", first is "PlcLogic" and last is "App/x.txt".
            string temp = filePath.TrimStart("/".ToCharArray());
            string first;
            string last;

            if (temp.Contains("/"))
            {
                first = temp.Substring(0, temp.IndexOf("/"));
                last = temp.Substring(temp.IndexOf("/") + 1, temp.Length - temp.IndexOf("/") - 1);
            }
            else
            {
                first = temp;
                last = string.Empty;
            }

            // Names are compared case-insensitively, and the first entry with a matching name
            // decides the result. A trailing slash, as in "a/", leaves last empty, so a match on
            // "a" returns true.
            foreach (var dir in parentDirs)
            {
                if (string.Compare(dir.Name, first, true) == 0)
                {
                    if (string.IsNullOrEmpty(last))
                    {
                        return true;
                    }
                    else
                    {
                        // The parent path accumulates one segment per level. "PlcLogic" becomes
                        // "PlcLogic/App", which is listed next and searched for "x.txt".
                        string dir_name = string.IsNullOrEmpty(parentDir) ? first : string.Format("{0}/{1}", parentDir, first);
                        return IsSubFolderOrFileExists(onlineDevice, last, dir_name, GetRuntimeDirs(onlineDevice, dir_name, progressCallback, disableAbort, fromUIThread), progressCallback, disableAbort, fromUIThread);                       
                    }
                }
            }

            return false;
        }
        #endregion

        #region Path

        /// <summary>
        /// Scans backward for the last '\' or '/' and returns what follows it. "C:\dir\f.txt" gives
        /// "f.txt", a path ending in a separator gives an empty string, and null or whitespace
        /// input gives an empty string.
        /// </summary>
        public string GetFileName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            int i = path.Length;
            int index = i;

            while (--index >= 0)
            {
                char ch = path[index];
                if (ch == DirectorySeparatorChar || ch == AltDirectorySeparatorChar)
                {
                    return path.Substring(index + 1, i - index - 1);
                }
            }

            // No separator found, so the whole input is treated as the file name.
            return path; //没有目录和文件都返回
        }

        public string GetDirectoryName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                // Null or whitespace input is returned unchanged, not converted to an empty
                // string.
                return path;
            }

            var fileName = GetFileName(path);

            // TrimEnd removes trailing characters that occur anywhere in the file name, so the
            // separator before the name stays. "C:\dir\f.txt" becomes "C:\dir\".
            var dirName = path.TrimEnd(fileName.ToCharArray());

            return dirName;
        }

        #endregion

        #region About Config Path

        /// <summary>
        /// 获取系统路径
        /// 参考 APCommands2.GetPreferencePath(), Bug著录号 #1554[系统设置]你是怎么处理环境配置中路径的问题的？
        /// </summary>
        /// <param name="key">配置档中的Key</param>
        /// <returns></returns>
        public string GetSystemPath(string key)
        {
            // Looks up key in RootFolder/Settings/RepositoryLocations.ini. A missing file, a
            // missing section or a missing entry each yields an empty string.
            try
            {
                // Get Install Folder
                 string filename = LongPath.Combine(LongPath.Combine(ComponentManager.Singleton.RootFolder, SETTING_FOLDER_NAME), REPO_LOCATIONS_INI_NAME);
 
                if (!LongPathFile.Exists(filename)) 
                    return string.Empty;
                // .. Read file
                IniFile iniFile = new IniFile();
                iniFile.Load(filename);

                // Section
                string section = APEnvironment.ProfileName;
                // The section name is the current profile name. The Default section is read only
                // when no section with that name exists.
                IniSection iniSection = iniFile.ReadSection(section);

                if (null == iniSection)
                {
                    iniSection = iniFile.ReadSection(DEFAULT_SECTION_NAME);
                }

                if (null == iniSection) 
                {
                    return string.Empty;
                }

                // Value
                IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry(key);

                // If the section exists but has no entry for key, the method falls through to the
                // empty-string return below.
                if (null != iniSectionEntry)
                {
                    return iniSectionEntry.GetValue();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged under this type's full name and never rethrown, so callers
                // cannot tell a failure from an absent key.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
            }

            return string.Empty;
        }

        #endregion
    }
}
