/*
 * Decides whether an auto-saved trace CSV can be written under the configured output path, and
 * frees space when allowed. IsAbleToSaveCSVFile compares the path's free size with the configured
 * limit. If that check fails and overwriting is enabled, it deletes the oldest matching CSV and
 * checks once more. Deletions and delete failures are reported as warnings in the devices message
 * category. SetAutoSaveTraceConfigObject must be called before any check, because every path reads
 * that object without a null test.
 */
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Trace.Itf;
using PelreLin.FenlaRex.Trace.Resources;
using System;
using System.IO;
using System.Linq;

namespace PelreLin.FenlaRex.Trace
{
    internal class DiskSpaceChecker
    {
        /// <summary>
        /// A CSV's file name must contain this text, compared case-sensitively, before the file can
        /// be deleted.
        /// </summary>
        private string PacketName { get; }

        public DiskSpaceChecker(string packetName)
        {
            PacketName = packetName;
        }

        private IAutoSaveTraceConfigObject AutoSaveTraceConfigObject { get; set; }

        internal void SetAutoSaveTraceConfigObject(IAutoSaveTraceConfigObject autoSaveTraceConfigObject)
        {
            AutoSaveTraceConfigObject = autoSaveTraceConfigObject;
        }

        internal bool IsAbleToSaveCSVFile()
        {
            bool test = IsDiskSpaceEnough();
            if (!test)
            {
                if (!AutoSaveTraceConfigObject.IsOverWrite)
                {
                    return false;
                }
                else
                {
                    // Only one file is removed per call. If space is still below the limit, the
                    // result is false even when older files remain.
                    test = RemoveEarilestTraceCSVFile("csv") && IsDiskSpaceEnough();
                }
            }
            return test;
        }

        private bool IsDiskSpaceEnough()
        {
            double freeSize;
            // A failed free-size lookup counts as not enough space, which leads to the overwrite
            // path.
            return Utility.TryGetTotalFreeSize(AutoSaveTraceConfigObject.OutputPath, out freeSize)
                && freeSize >= AutoSaveTraceConfigObject.FreeSizeLimit;
        }

        private bool RemoveEarilestTraceCSVFile(string fileFileExtension)
        {
            string CSVFullPath = string.Empty;
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(AutoSaveTraceConfigObject.OutputPath);
                // Files are taken oldest by creation time first. If no file contains PacketName,
                // the method returns false and nothing is deleted.
                var infos = directoryInfo.EnumerateFiles("*." + fileFileExtension).OrderBy(f => f.CreationTime);
                var csv = infos.FirstOrDefault(f => f.Name.Contains(PacketName));
                if (csv != null)
                {
                    CSVFullPath = csv.FullName;
                    File.Delete(csv.FullName);

                    APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory, APEnvironment.MessageFactory.Create(Severity.Warning,
                        string.Format(Resource.TRACE_REACH_DISK_FREE_SIZE_LIMIT_REMOVE_OLD, AutoSaveTraceConfigObject.FreeSizeLimit, CSVFullPath), Guid.Empty));
                    return true;
                }
                return false;
            }
            catch (IOException)
            {
                // CSVFullPath stays empty if the exception arose before a file was chosen, for
                // example a missing directory, since DirectoryNotFoundException is an IOException.
                APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory, APEnvironment.MessageFactory.Create(Severity.Warning,
                    string.Format(Resource.TRACE_OVERWRITE_FAILED_IN_USE, CSVFullPath), Guid.Empty));
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory, APEnvironment.MessageFactory.Create(Severity.Warning,
                    string.Format(Resource.TRACE_OVERWRITE_FAILED_UNAUTHORIZED, CSVFullPath), Guid.Empty));
                return false;
            }
        }
    }
}
