/*
 * Stores the FDT bulk data of root devices in a project archive and restores it. Each item ID has
 * the form "<device name>.<frame project ID>.zip", and its middle part names the subdirectory of
 * the bulk data directory. SaveArchiveItem zips that subdirectory into the archive stream, and
 * ExtractArchiveItem refills it from the stream. Both directions copy through one static buffer
 * and a temporary file, which DeleteTempFile removes with retries.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using OEMFDTContainer.Runtime;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Threading;

namespace PELTELOR.ElreVia.FdtIntegration
{
    [TypeGuid("{1B515979-B1F3-4fd2-AECB-4A48C67DEA6F}")]
    public class FdtProjectArchiveCategory : IProjectArchiveCategory
    {
        /// <summary>
        /// Copy buffer reused by save and extract; each read moves at most 65536 bytes.
        /// </summary>
        private static readonly byte[] s_buffer = new byte[65536];

        #region IProjectArchiveCategory Members

        public string Name
        {
            get
            {
                return Strings.FdtCategoryName;
            }
        }

        public string Description
        {
            get
            {
                return Strings.FdtCategoryDesc;
            }
        }

        public bool SelectByDefault
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// walk over all root devices with an attached FDT frame project
        /// and build an archive item id for each of them
        /// </summary>
        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            // An ID is produced only for a root device object (one without a parent) that has an
            // entry in FrameProjectList keyed by its object GUID.
            List<string> ids = new List<string>();

            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)) 
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                // if it's a device and a root node
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid == Guid.Empty)
                {
                    // and has a FDT Framework behind it
                    IFrameProject fprj = null;
                    if (FdtIntegration.Singleton.FrameProjectList.TryGetValue(objectGuid, out fprj))
                    {
                        Guid fproject = new Guid(fprj.ProjectID);
                        // save the root node in the result list
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                        IDeviceObject deviceRoot = mo.Object as IDeviceObject;
                        if (null != deviceRoot)
                        {
                            // build the id
                            string id = String.Format("{0}.{1}.zip", deviceRoot.MetaObject.Name, fprj.ProjectID.ToString());
                            // Device "PLC1" gives "PLC1.<project ID>.zip". A device name that
                            // contains a dot splits into more than three parts, and the other
                            // methods treat such an ID as unknown.
                            ids.Add(id);
                        }
                    }
                }
            }
            return ids;
        }

        /// <summary>
        /// Returns the device name part of a three-part ID and an empty string for any other ID.
        /// </summary>
        public string GetArchiveItemDisplayName(string stArchiveItemId)
        {
            string[] splitted = stArchiveItemId.Split(new char[] { '.' });
            if (3 == splitted.Length)
            {
                return splitted[0];
            }

            return String.Empty;
        }

        /// <summary>
        /// Zips the bulk data subdirectory named by the ID into a temporary file, then copies that
        /// file into the archive stream. An ID without exactly three parts writes nothing.
        /// </summary>
        public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
        {
            string[] splitted = stArchiveItemId.Split(new char[] { '.' });
            if (3 == splitted.Length)
            {
                string stSubdir = splitted[1];
                string stTarget = GetBulkDataPath(stSubdir);
                string stZipTmp = string.Empty;
                AuthFileStream openStream = null;
                if (stTarget != string.Empty)
                {
                    stZipTmp = Path.GetTempFileName();
                    ZipUtil.ZipDirectory(stTarget, stZipTmp, true);
                    try
                    {
                        byte[] buffer = s_buffer;
                        openStream = AuthFile.OpenRead(stZipTmp);
                        int count;
                        while ((count = openStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            stream.Write(buffer, 0, count);
                        }
                    }
                    finally
                    {
                        // Closed here, before DeleteTempFile below, because the temporary file
                        // cannot be deleted while this stream holds it open.
                        if (null != openStream)
                        {
                            openStream.Close();
                        }
                    }
                }
                DeleteTempFile(stZipTmp);
            }
        }
        /// <summary>
        /// Removes a temporary file with up to ten attempts 250 ms apart, about 2.5 seconds at
        /// most. It stops as soon as the file is gone and returns quietly if the file still exists
        /// after the last attempt; a null path is ignored.
        /// </summary>
        private void DeleteTempFile(string stTemp)
        {
            if (null != stTemp)
            {
                // Try 10 times.
                for (int i = 0; i < 10; ++i)
                {
                    // Delete the file.
                    if (AuthFile.Exists(stTemp))
                    {
                        AuthFile.Delete(stTemp);
                    }
                    // If deleting the file has succeeded we are done.
                    if (!AuthFile.Exists(stTemp))
                    {
                        break;
                    }
                    // Wait 250ms...
                    Thread.Sleep(250);
                }
            }
        }



        private static string GetBulkDataPath(string stGuid)
        {
            return Path.Combine(FdtHelper.GetBulkDataDirectory(), stGuid);
        }

        private static bool IsInsideDirectory(string stPath, string stBase)
        {
            // Both paths are made absolute and the base gets exactly one trailing separator, so
            // "C:\Bulk\a" counts as inside "C:\Bulk" but "C:\BulkOld\a" does not. An empty base
            // means the current directory, and the comparison ignores case.
            string stFullBase = Path.GetFullPath(string.IsNullOrEmpty(stBase) ? "." : stBase)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string stFullPath = Path.GetFullPath(stPath);
            return stFullPath.StartsWith(stFullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Restores one archive item into its bulk data subdirectory. False means the ID did not
        /// have three parts, a path fell outside its directory, the user declined, or the replace
        /// failed.
        /// </summary>
        public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            string[] splitted = stArchiveItemId.Split(new char[] { '.' });
            if (3 == splitted.Length)
            {
                string stGuid = splitted[1];
                string stDeviceName = splitted[0];
                string stTarget = GetBulkDataPath(stGuid);

                // Both the target directory and the temporary file named after the ID must resolve
                // inside their base directories; otherwise nothing is written.
                if (!IsInsideDirectory(stTarget, FdtHelper.GetBulkDataDirectory()) ||
                    !IsInsideDirectory(Path.Combine(Path.GetTempPath(), stArchiveItemId), Path.GetTempPath()))
                {
                    return false;
                }

                if (true == Directory.Exists(stTarget))
                {
                    // Without a notify handler, an existing directory is replaced without asking.
                    PromptOverwriteResult promptResult = PromptOverwriteResult.Yes;

                    if (notifyHandler != null)
                    {
                        promptResult = notifyHandler.PromptOverwrite(string.Format(Strings.ConfirmOverwriteBulkData, stDeviceName), null);
                    }

                    // Yes and YesToAll replace the existing data.
                    switch (promptResult)
                    {
                        case PromptOverwriteResult.Yes:
                        case PromptOverwriteResult.YesToAll:
                            // A trailing backslash is cut before the suffix is added, so
                            // "C:\Bulk\abc\" is moved to "C:\Bulk\abc_Backup_" plus the current
                            // tick count, a sibling of the target.
                            string stBk = stTarget.EndsWith("\\") ? stTarget.Substring(0, stTarget.LastIndexOf("\\")) : stTarget;
                            stBk = stBk + "_Backup_" + System.DateTime.Now.Ticks;
                            try
                            {
                                // The old data is moved away first so that Extract writes into a
                                // fresh target; the backup is deleted only after Extract succeeds.
                                Directory.Move(stTarget, stBk);
                                if (Extract(stream, stTarget, stArchiveItemId))
                                {
                                    try
                                    {
                                        Directory.Delete(stBk, true);
                                    }
                                    catch (Exception ex)
                                    {
                                        // A backup that cannot be deleted is only logged, and the
                                        // restore still counts as successful.
                                        FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, "source", string.Format(Strings.ErrorRemoveBulkDataBackup, stDeviceName) + " " + ex.Message);
                                    }
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            catch (Exception ex)
                            {
                                // When the move or the extraction throws, the old data stays under
                                // the backup name and false is returned.
                                FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, "source", string.Format(Strings.ErrorRestoreBulkData, stDeviceName) + " " + ex.Message);
                                // An exception during the replace is logged and reported as
                                // failure.
                                return false;
                            }
                        // Any prompt result other than Yes, YesToAll and No keeps the existing
                        // data and still reports success.
                        default:
                            return true;
                        case PromptOverwriteResult.No:
                            return false;
                    }
                }
                // When no directory exists yet, the data is extracted straight into the target.
                return Extract(stream, stTarget, stArchiveItemId);
            }

            return false;
        }

        /// <summary>
        /// Writes the stream to a temporary file named after the archive ID in the temp directory,
        /// then unzips it into the target. It either returns true or throws.
        /// </summary>
        private bool Extract(Stream stream, string stTarget, string stArchiveItemId)
        {
            string tmpFileName = null;
            AuthFileStream fs = null;

            try
            {
                tmpFileName = Path.Combine(Path.GetTempPath(), stArchiveItemId);
                byte[] buffer = s_buffer;
                fs = AuthFile.Create(tmpFileName);
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fs.Write(buffer, 0, count);
                }
                // Closed explicitly before unzipping so that all data is written out. fs is then
                // cleared so the finally block does not close it a second time.
                fs.Close();
                fs = null;
            }
            finally
            {
                if (null != fs)
                {
                    fs.Close();
                }
            }

            try
            {
                ZipUtil.Unzip(tmpFileName, stTarget);
                return true;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The temporary zip is removed whether unzipping succeeded or threw.
                DeleteTempFile(tmpFileName);
            }
        }

        /// <summary>
        /// No work is needed after all items are extracted.
        /// </summary>
        public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
        {
        }

        #endregion

    }
}
