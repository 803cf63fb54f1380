namespace SafetyToolOem
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectArchive;

    /// <summary>
    /// Provides a way to persist the files of the repositories in use on the <see cref="Project" />.
    /// </summary>
    /// <remarks>
    /// This class will be instantiated and deinstantiated by the <see cref="ComponentManager" />.
    /// </remarks>
    [TypeGuid(TypeGuid)]
    [SystemInterface("SafetyToolOem.SaveSafetyExtraInfo")]
    internal class SaveSafetyExtraInfo
    {
        /// <summary>
        /// This GUID is also the auxiliary file entry key and the name of the zip file.
        /// </summary>
        private const string TypeGuid = "6469fae4-f183-44eb-a4f4-67fc7fc3cfbc";
        
        /// <summary>
        /// The device repository GUID.
        /// </summary>
        private static readonly Guid _deviceRepositoryArchiveGuid = new Guid("{0c63867f-2b92-4c54-9f06-a94c6a675069}"); 
        
        private const string DevicesFolderName = "Devices";

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveSafetyExtraInfo" /> class.
        /// </summary>
        public SaveSafetyExtraInfo()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += this.OnAllSystemInstancesCreated;
        }

        /// <summary>
        /// Each invalid file-name character is replaced by its percent-encoding, e.g. ':' becomes
        /// "%3A", so repository item ids can serve as file names.
        /// </summary>
        private static string EscapeFilename(string fileName)
        {
            foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
            {
                string invalidFileNameString = invalidFileNameChar.ToString();
                string escapedInvalidFileNameString = Uri.EscapeDataString(invalidFileNameString);
                fileName = fileName.Replace(invalidFileNameString, escapedInvalidFileNameString);
            }

            return fileName;
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            // Associate the methods with the events
            AP.ObjectMgr.ProjectSaving += this.OnProjectSaving;
        }

        /// <summary>
        /// Called on the saving project event.
        /// It checks the license key and in case, the key is different "Lite", it saves the repository on the 
        /// project file.
        /// </summary>
        /// <param name="sender">The sender object is the <see cref="IObjectManager" />.</param>
        /// <param name="e">The <see cref="ProjectSavingEventArgs" /> instance containing the event data.</param>
        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            string operationMode = Key.SoftwareInformation.Instance.License.ProductCode.OperationMode;
            // In "Lite" mode nothing is packed. If an entry from an earlier save exists, the user
            // is asked: No cancels the save, and Yes overwrites the entry with null.
            if (operationMode == "Lite")
            {
                if (AP.ObjectMgr.ExistsAuxiliaryFileEntry(e.ProjectHandle, TypeGuid))
                {
                    string message = string.Format(
                            CultureInfo.InvariantCulture,
                            Strings.SaveSafetyExtraInfo_SaveWithLiteVersion,
                            OperationModesToString.ToString(operationMode));
                    if (AP.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.No)
                    {
                        e.Cancel(new AbortSavingException());
                    }
                    else
                    {
                        AP.ObjectMgr.PutAuxiliaryFileEntry(e.ProjectHandle, TypeGuid, null);
                    }
                }
            }
            else
            {
                // A new GUID-named temp folder per save keeps files from different saves apart.
                var temporarySafetyDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
                var temporaryDevicesDirectory = temporarySafetyDirectory.CreateSubdirectory(DevicesFolderName);
                var archiveCategory =
                     AP.Types.CreateInstance<IProjectArchiveCategory>(
                         _deviceRepositoryArchiveGuid);
                var repositoryArchiveItemIds = archiveCategory.GetArchiveItemIds(e.ProjectHandle);
                foreach (var repositoryArchiveItemId in repositoryArchiveItemIds)
                {
                    string safeFileName = EscapeFilename(repositoryArchiveItemId);
                    string archiveFilePath = Path.Combine(
                        temporaryDevicesDirectory.FullName, safeFileName);
                    // OpenWrite does not truncate, so writing relies on the folder being new and
                    // the file not existing yet.
                    using (FileStream destinationStream = File.OpenWrite(archiveFilePath))
                    {
                        archiveCategory.SaveArchiveItem(
                            e.ProjectHandle,
                            repositoryArchiveItemId,
                            destinationStream);
                    }
                }

                // The zip is listed before it is created, so it is not packed into itself. Entry
                // names become "Devices" plus the file name.
                var archiveFiles = Directory.GetFiles(temporarySafetyDirectory.FullName, "*", SearchOption.AllDirectories);
                var archiveFilesWithFolder =
                    archiveFiles.Select(
                        filePath => Path.Combine(DevicesFolderName, Path.GetFileName(filePath))).ToArray();
                var compressedFilePath = Path.Combine(temporarySafetyDirectory.FullName, TypeGuid);
                PELTELOR.ElreVia.Compression.ZipHelper.Pack(compressedFilePath, archiveFiles, archiveFilesWithFolder);

                // The stream is closed before the temp folder is deleted, since an open file would
                // block the delete.
                using (var compressedFileStream = File.OpenRead(compressedFilePath))
                {
                    AP.ObjectMgr.PutAuxiliaryFileEntry(e.ProjectHandle, TypeGuid, compressedFileStream);
                }

                temporarySafetyDirectory.Delete(recursive: true);
            }
        }

        /// <summary>
        /// Exception to abort the saving operation.
        /// </summary>
        private class AbortSavingException : Exception
        {
            /// <summary>
            /// The message names the "Professional" operation mode.
            /// </summary>
            public AbortSavingException()
                : base(string.Format(CultureInfo.InvariantCulture, Strings.SaveSafetyExtraInfo_AbortSaving, OperationModesToString.ToString("Professional")))
            {
            }
        }
    }
}
